/*
 * Defines the first active Kaioken tier, with a 30 percent bonus to damage, attack speed and move
 * speed, a 1.25 charge modifier, 2 ki regen and 1 strain per second.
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
	public class TKaioken : KaiokenTransformationState
	{
		public override void InitTransformation()
		{
			// Runs first so the Kaioken type and zero ki drain are in place; the start sound below
			// then overwrites the base's start sound with the same value.
			base.InitTransformation();

    m_name = "Kaioken";
    m_displayName = "Kaioken";
    m_abbr = "KK";
    m_isBaseForm = false;
    m_startAura = BaseAssets.AuraStart_KK_FX;
    m_loopingAura = BaseAssets.Aura_KK_FX;
    m_auraSoundID = 0u;
    m_startSoundID = BaseSounds.aura_kaioken_start;
    m_damagePercentBonus = KingUtil.PercentToMult( 30f);
    m_attackSpeedPercentBonus = KingUtil.PercentToMult( 30f);
    m_moveSpeedPercentBonus = KingUtil.PercentToMult( 30f);
    m_chargeMultMod = 1.25f;
    m_bonusKiRegenPerSecond = 2f;
    m_strainPerSecond = 1f;
    m_skinColourRedIntensity = 0.3f;
    m_baseMasteryLevelsToUnlock = 5;

		}
	}
}
