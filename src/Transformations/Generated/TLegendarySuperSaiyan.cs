/*
 * Defines the Legendary Super Saiyan main form as a tank tier: 200 percent damage, 280 percent
 * armor and 50 percent regen, with no attack or move speed bonus, for a ki drain of 30. It also
 * swaps in a separate character model and widens the camera with a 1.5 scale and a vertical offset
 * of 2.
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
	public class TLegendarySuperSaiyan : MainTransformationState
	{
		public override void InitTransformation()
		{
			base.InitTransformation();

    m_name = "Legendary Super Saiyan";
    m_displayName = "Legendary Super Saiyan";
    m_abbr = "LSSJ";
    m_isBaseForm = false;
    m_startAura = BaseAssets.AuraStart_LSSJ_FX;
    m_cutsceneStartAura = null;
    m_loopingAura = BaseAssets.Aura_LSSJ_FX;
    m_auraSoundID = BaseSounds.aura_ssj3;
    m_startSoundID = BaseSounds.transformation;
    m_cutsceneStartSoundID = 0;
    m_kiDrain = 30f;
    m_damagePercentBonus = KingUtil.PercentToMult( 200f);
    m_armorPercentBonus = KingUtil.PercentToMult( 280f);
    m_attackSpeedPercentBonus = KingUtil.PercentToMult( 0f);
    m_moveSpeedPercentBonus = KingUtil.PercentToMult( 0f);
    m_healthRegenPercentBonus = KingUtil.PercentToMult( 50f);
    m_chargeMultMod = 2f;
    m_strainMult = 2f;
    // An exp cost multiplier of 4 divides gained mastery exp by 4, so 100 exp adds 25 before the
    // config multiplier is applied.
    m_expCostMult = 4f;
    m_hairIndex = EHairIndex.NORMAL;
    m_ssjhairMaterialOverride = BaseAssets.SSJ_Green;
    m_eyeMaterial = BaseAssets.Eye_Green;
    m_textColor = CustomColors.LegendaryGreen;
    m_kiChargeColor = CustomColors.LegendaryGreen;
    // The getter scales 36 by the config multiplier and rounds it, so a multiplier of 1.5 asks for
    // 54 levels.
    m_totalMasteryLevelsToUnlock = 36;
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
