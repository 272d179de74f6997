/*
 * Defines the Kaioken x10 tier, which sits between x3 and x20 in every scaled value, with a 100
 * percent bonus to damage, attack speed and move speed and 2.5 strain per second.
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
	public class TKaiokenx10 : KaiokenTransformationState
	{
		public override void InitTransformation()
		{
			base.InitTransformation();

    m_name = "Kaioken x10";
    m_displayName = "Kaioken x10";
    m_abbr = "KKx10";
    m_isBaseForm = false;
    m_startAura = BaseAssets.AuraStart_KK_FX;
    m_loopingAura = BaseAssets.Aura_KKX10_FX;
    m_auraSoundID = 0u;
    m_startSoundID = BaseSounds.aura_kaioken_start;
    m_damagePercentBonus = KingUtil.PercentToMult( 100f);
    m_attackSpeedPercentBonus = KingUtil.PercentToMult( 100f);
    m_moveSpeedPercentBonus = KingUtil.PercentToMult( 100f);
    m_chargeMultMod = 2.25f;
    m_bonusKiRegenPerSecond = 7f;
    m_strainPerSecond = 2.5f;
    m_skinColourRedIntensity = 0.7f;
    // Needs 18 base mastery levels, against 12 for x3 and 25 for x20; the Kaioken getter returns
    // this number without any config scaling.
    m_baseMasteryLevelsToUnlock = 18;

		}
	}
}
