/*
 * Defines the third Legendary form, which reuses the Legendary auras, model override and camera
 * framing while raising damage to 275 percent and armor to 400 percent. Ki drain climbs to 31,
 * while regen falls to 40 percent and the strain multiplier to 1.6, both below the first Legendary
 * form.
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
	public class TLegendarySuperSaiyan3 : MainTransformationState
	{
		public override void InitTransformation()
		{
			base.InitTransformation();

    m_name = "Legendary Super Saiyan 3";
    m_displayName = "Legendary Super Saiyan 3";
    m_abbr = "LSSJ3";
    m_isBaseForm = false;
    m_startAura = BaseAssets.AuraStart_LSSJ_FX;
    m_cutsceneStartAura = null;
    m_loopingAura = BaseAssets.Aura_LSSJ_FX;
    m_auraSoundID = BaseSounds.aura_ssj3;
    m_startSoundID = BaseSounds.transformation;
    m_cutsceneStartSoundID = 0;
    m_kiDrain = 31f;
    m_damagePercentBonus = KingUtil.PercentToMult( 275f);
    m_armorPercentBonus = KingUtil.PercentToMult( 400f);
    m_attackSpeedPercentBonus = KingUtil.PercentToMult( 0f);
    m_moveSpeedPercentBonus = KingUtil.PercentToMult( 0f);
    m_healthRegenPercentBonus = KingUtil.PercentToMult( 40f);
    m_chargeMultMod = 2.5f;
    m_strainMult = 1.6f;
    // With a cost multiplier of 6, 120 exp adds 20 before the config multiplier, compared with 30
    // for the first Legendary form.
    m_expCostMult = 6f;
    // In appearance, only the hair index differs from the first Legendary form: SSJ3 here instead
    // of NORMAL.
    m_hairIndex = EHairIndex.SSJ3;
    m_ssjhairMaterialOverride = BaseAssets.SSJ_Green;
    m_eyeMaterial = BaseAssets.Eye_Green;
    m_textColor = CustomColors.LegendaryGreen;
    m_kiChargeColor = CustomColors.LegendaryGreen;
    m_totalMasteryLevelsToUnlock = 56;
    m_isUltraInstinct = false;
    m_hasCutscene = true;
    m_masteredHairMaterialOverride = null;
    m_chestScale = 1f;
    m_armScale = 1f;
    m_legScale = 1f;
    m_characterModelOverrideName = "BrolyModel_LSSJ";
    m_cameraScale = 1.5f;
    m_verticalCameraOffset = 2f;

		}
	}
}
