/*
 * Defines a restrained Super Saiyan variant whose display name differs from its internal name. It
 * gives 50 percent damage and armor for a ki drain of 9, and it enlarges the chest, arms and legs
 * to a 1.05 scale. It pairs yellow hair and cyan eyes with the Legendary green text and charge
 * colors.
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
	public class TSuperSaiyanAType : MainTransformationState
	{
		public override void InitTransformation()
		{
			base.InitTransformation();

    // Removing the spaces and prefixing T turns this name into TSuperSaiyanAType, the class name,
    // which is the same transformation GetUniqueSkillNameID applies to GetName().
    m_name = "Super Saiyan A Type";
    m_displayName = "Super Saiyan (Restrained)";
    m_abbr = "SSJA";
    m_isBaseForm = false;
    m_startAura = BaseAssets.AuraStart_SSJ_L_FX;
    m_cutsceneStartAura = null;
    m_loopingAura = BaseAssets.Aura_SSJ_L_FX;
    m_auraSoundID = BaseSounds.aura_ssj;
    m_startSoundID = BaseSounds.transformation;
    m_cutsceneStartSoundID = 0;
    m_kiDrain = 9f;
    m_damagePercentBonus = KingUtil.PercentToMult( 50f);
    m_armorPercentBonus = KingUtil.PercentToMult( 50f);
    m_attackSpeedPercentBonus = KingUtil.PercentToMult( 0f);
    m_moveSpeedPercentBonus = KingUtil.PercentToMult( 0f);
    m_healthRegenPercentBonus = KingUtil.PercentToMult( 0f);
    m_chargeMultMod = 1.25f;
    m_strainMult = 1.4f;
    m_expCostMult = 1.5f;
    m_hairIndex = EHairIndex.SSJA;
    m_ssjhairMaterialOverride = BaseAssets.SSJ_Yellow;
    m_eyeMaterial = BaseAssets.Eye_Cyan;
    m_textColor = CustomColors.LegendaryGreen;
    m_kiChargeColor = CustomColors.LegendaryGreen;
    m_totalMasteryLevelsToUnlock = 8;
    m_isUltraInstinct = false;
    // A cutscene is flagged here, while the cutscene aura stays null and the cutscene sound stays
    // 0.
    m_hasCutscene = true;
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
