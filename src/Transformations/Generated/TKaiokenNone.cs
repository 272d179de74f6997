/*
 * Defines the Kaioken entry used when no Kaioken is active: it is flagged as a base form and
 * carries no auras, no sounds and zero bonuses.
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
	public class TKaiokenNone : KaiokenTransformationState
	{
		public override void InitTransformation()
		{
			base.InitTransformation();

    m_name = "Kaioken None";
    m_displayName = "Kaioken None";
    m_abbr = "KKN";
    m_isBaseForm = true;
    m_startAura = null;
    m_loopingAura = null;
    m_auraSoundID = 0u;
    // Setting 0 replaces the Kaioken start sound that the base Init assigned just before.
    m_startSoundID = 0u;
    m_damagePercentBonus = KingUtil.PercentToMult( 0f);
    m_attackSpeedPercentBonus = KingUtil.PercentToMult( 0f);
    m_moveSpeedPercentBonus = KingUtil.PercentToMult( 0f);
    m_chargeMultMod = 1f;
    m_bonusKiRegenPerSecond = 0f;
    m_strainPerSecond = 0f;
    m_skinColourRedIntensity = 0f;
    // A mastery count of 0 matches this entry being the base form.
    m_baseMasteryLevelsToUnlock = 0;

		}
	}
}
