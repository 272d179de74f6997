/*
 * Defines the untransformed form by setting the transformation fields to neutral values. It has no
 * auras, sounds or ki drain, no percent bonuses, unit multipliers and body scales, normal hair
 * with black eyes and white colors, no cutscene and no mastery levels needed to unlock it.
 */
using UnityEngine;

namespace NS_ZenbeVex
{
    public class TBaseForm : MainTransformationState
    {
        public override void InitTransformation()
        {
            // The base initialization runs first, so the assignments below overwrite whatever
            // defaults it sets.
            base.InitTransformation();
            // Initialize Important Variables

            m_name = "Base Form";
            m_displayName = "Base Form";
            m_abbr = "BASE";
            m_isBaseForm = true;

            // Colors and Auras
            m_startAura = null;
            m_cutsceneStartAura = null;
            m_loopingAura = null;
            m_auraSoundID = 0;
            m_startSoundID = 0;
            m_cutsceneStartSoundID = 0;
            m_kiDrain = 0f;

            // Combatibility
            m_damagePercentBonus = KingUtil.PercentToMult(0);
            m_armorPercentBonus = KingUtil.PercentToMult(0);
            m_attackSpeedPercentBonus = KingUtil.PercentToMult(0);
            m_moveSpeedPercentBonus = KingUtil.PercentToMult(0);
            m_healthRegenPercentBonus = KingUtil.PercentToMult(0);
            m_chargeMultMod = 1f;
            m_strainMult = 1f;
            m_expCostMult = 1f;

            // Transformation Unlocks
            m_hairIndex = EHairIndex.NORMAL;
            m_ssjhairMaterialOverride = null;
            m_eyeMaterial = BaseAssets.Eye_Black;
            m_textColor = Color.white;
            m_kiChargeColor = Color.white;
            m_totalMasteryLevelsToUnlock = 0;
            m_isUltraInstinct = false;
            m_hasCutscene = false;

            m_masteredHairMaterialOverride = null;
            m_chestScale = 1f;
            m_armScale = 1f;
            m_legScale = 1f;
            m_characterModelOverrideName = "";

            m_cameraScale = 1f;
            m_verticalCameraOffset = 0f;
        }

    }
}
