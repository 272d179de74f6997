/*
 * Defines the Kaioken x3 tier: a 60 percent bonus to damage and move speed, a 65 percent attack
 * speed bonus, a 1.7 charge modifier and 1.8 strain per second.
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
	public class TKaiokenx3 : KaiokenTransformationState
	{
		public override void InitTransformation()
		{
			// Sets the Kaioken type and zero ki drain first, so every field assigned afterwards
			// takes precedence over the base values.
			base.InitTransformation();

    m_name = "Kaioken x3";
    m_displayName = "Kaioken x3";
    m_abbr = "KKx3";
    m_isBaseForm = false;
    m_startAura = BaseAssets.AuraStart_KK_FX;
    m_loopingAura = BaseAssets.Aura_KKX3_FX;
    m_auraSoundID = 0u;
    m_startSoundID = BaseSounds.aura_kaioken_start;
    m_damagePercentBonus = KingUtil.PercentToMult( 60f);
    m_attackSpeedPercentBonus = KingUtil.PercentToMult( 65f);
    m_moveSpeedPercentBonus = KingUtil.PercentToMult( 60f);
    m_chargeMultMod = 1.7f;
    m_bonusKiRegenPerSecond = 4f;
    m_strainPerSecond = 1.8f;
    m_skinColourRedIntensity = 0.45f;
    m_baseMasteryLevelsToUnlock = 12;

		}
	}
}
