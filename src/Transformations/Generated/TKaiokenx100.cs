/*
 * Defines the top Kaioken tier, index 26 in the generated roster, with a 300 percent bonus to
 * damage, attack speed and move speed and a charge modifier of 7.
 */
using BepInEx;
using HG;
using KinematicCharacterController;
using On;
using R2API;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;

namespace NS_ZenbeVex
{
	public class TKaiokenx100 : KaiokenTransformationState
	{
		public override void InitTransformation()
		{
			base.InitTransformation();

    m_name = "Kaioken x100";
    m_displayName = "Kaioken x100";
    m_abbr = "KKx100";
    m_isBaseForm = false;
    m_startAura = BaseAssets.AuraStart_KK_FX;
    m_loopingAura = BaseAssets.Aura_KKX100_FX;
    m_auraSoundID = 0u;
    m_startSoundID = BaseSounds.aura_kaioken_start;
    m_damagePercentBonus = KingUtil.PercentToMult( 300f);
    m_attackSpeedPercentBonus = KingUtil.PercentToMult( 300f);
    m_moveSpeedPercentBonus = KingUtil.PercentToMult( 300f);
    m_chargeMultMod = 7f;
    m_bonusKiRegenPerSecond = 20f;
    // A strain of 8 per second is double the x20 value, and the red skin intensity of 2 doubles
    // the x20 value of 1.
    m_strainPerSecond = 8f;
    m_skinColourRedIntensity = 2f;
    m_baseMasteryLevelsToUnlock = 50;

		}
	}
}
