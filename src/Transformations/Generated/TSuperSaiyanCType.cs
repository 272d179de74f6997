/*
 * Defines a Super Saiyan variant that starts with the basic SSJ start aura but loops the SSJ2 aura
 * and plays the SSJ2 aura sound. It gives 100 percent damage and armor for a ki drain of 12, has
 * no cutscene, and shows yellow text and charge colors.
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
	public class TSuperSaiyanCType : MainTransformationState
	{
		public override void InitTransformation()
		{
			base.InitTransformation();

    m_name = "Super Saiyan C Type";
    m_displayName = "Super Saiyan (C)";
    m_abbr = "SSJC";
    m_isBaseForm = false;
    m_startAura = BaseAssets.AuraStart_SSJ_FX;
    m_cutsceneStartAura = null;
    m_loopingAura = BaseAssets.Aura_SSJ2_FX;
    m_auraSoundID = BaseSounds.aura_ssj2;
    m_startSoundID = BaseSounds.transformation;
    m_cutsceneStartSoundID = 0;
    m_kiDrain = 12f;
    m_damagePercentBonus = KingUtil.PercentToMult( 100f);
    m_armorPercentBonus = KingUtil.PercentToMult( 100f);
    m_attackSpeedPercentBonus = KingUtil.PercentToMult( 0f);
    m_moveSpeedPercentBonus = KingUtil.PercentToMult( 0f);
    m_healthRegenPercentBonus = KingUtil.PercentToMult( 0f);
    m_chargeMultMod = 1.5f;
    m_strainMult = 1.8f;
    // An exp cost multiplier of 2.4 turns 120 gained exp into 50 before the config multiplier; the
    // 20 total mastery levels below are also scaled by config.
    m_expCostMult = 2.4f;
    m_hairIndex = EHairIndex.SSJC;
    m_ssjhairMaterialOverride = BaseAssets.SSJ_Yellow;
    m_eyeMaterial = BaseAssets.Eye_Cyan;
    m_textColor = UnityEngine.Color.yellow;
    m_kiChargeColor = UnityEngine.Color.yellow;
    m_totalMasteryLevelsToUnlock = 20;
    m_isUltraInstinct = false;
    m_hasCutscene = false;
    m_masteredHairMaterialOverride = null;
    m_chestScale = 1.05f;
    m_armScale = 1.05f;
    m_legScale = 1.05f;
    m_characterModelOverrideName = "";
    m_cameraScale = 1f;
    m_verticalCameraOffset = 0f;

		}
	}
}
