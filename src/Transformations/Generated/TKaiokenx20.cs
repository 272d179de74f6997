/*
 * Defines the Kaioken x20 tier, with a 150 percent bonus to damage, attack speed and move speed, a
 * 3.5 charge modifier and 10 bonus ki regen per second.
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
	public class TKaiokenx20 : KaiokenTransformationState
	{
		public override void InitTransformation()
		{
			base.InitTransformation();

    m_name = "Kaioken x20";
    m_displayName = "Kaioken x20";
    m_abbr = "KKx20";
    m_isBaseForm = false;
    m_startAura = BaseAssets.AuraStart_KK_FX;
    m_loopingAura = BaseAssets.Aura_KKX20_FX;
    m_auraSoundID = 0u;
    m_startSoundID = BaseSounds.aura_kaioken_start;
    m_damagePercentBonus = KingUtil.PercentToMult( 150f);
    m_attackSpeedPercentBonus = KingUtil.PercentToMult( 150f);
    m_moveSpeedPercentBonus = KingUtil.PercentToMult( 150f);
    m_chargeMultMod = 3.5f;
    m_bonusKiRegenPerSecond = 10f;
    // Strain rises from 2.5 per second at x10 to 4 here, and this tier needs 25 base mastery
    // levels to unlock.
    m_strainPerSecond = 4f;
    m_skinColourRedIntensity = 1f;
    m_baseMasteryLevelsToUnlock = 25;

		}
	}
}
