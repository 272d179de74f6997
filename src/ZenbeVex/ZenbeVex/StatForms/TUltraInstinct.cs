/*
 * Configures Ultra Instinct. InitTransformation runs the base setup, then assigns the UI start,
 * cutscene-start and looping auras and the SSB aura sound. It also sets distinct start and
 * cutscene sound IDs, bonuses, multipliers, the UI hair index with silver materials and white
 * colors, and the mastery count. It is the only form here that sets m_isUltraInstinct true, a
 * mastered hair material, and a ki drain of 0.
 */
using UnityEngine;

namespace NS_ZenbeVex
{
    public class TUltraInstinct : MainTransformationState
    {
        public override void InitTransformation()
        {
            // Must stay first or the base could override the values below.
            base.InitTransformation();

            m_name = "Ultra Instinct";
            m_displayName = "Ultra Instinct";
            m_abbr = "UI";

            m_isBaseForm = false;

            m_startAura = BaseAssets.AuraStart_UI_FX;
            m_cutsceneStartAura = BaseAssets.CutsceneAuraStart_UI_FX;
            m_loopingAura = BaseAssets.Aura_UI_FX;

            m_auraSoundID = BaseSounds.aura_ssb;
            m_startSoundID = BaseSounds.transformation_ui;
            // The only nonzero cutscene start sound among these forms.
            m_cutsceneStartSoundID = BaseSounds.transformation_ui_cutscene;

            // Zero, where every other form here passes a positive drain.
            m_kiDrain = 0f;

            m_damagePercentBonus = KingUtil.PercentToMult(300);
            m_armorPercentBonus = KingUtil.PercentToMult(300);
            m_attackSpeedPercentBonus = KingUtil.PercentToMult(0);
            m_moveSpeedPercentBonus = KingUtil.PercentToMult(0);
            m_healthRegenPercentBonus = KingUtil.PercentToMult(50);

            m_chargeMultMod = 3f;
            // A strain multiplier of 5, the highest of these forms.
            m_strainMult = 5f;
            m_expCostMult = 7.2f;

            m_hairIndex = EHairIndex.UI;

            m_ssjhairMaterialOverride = BaseAssets.UI_Silver;
            m_eyeMaterial = BaseAssets.Eye_Silver;
            m_textColor = Color.white;
            m_kiChargeColor = Color.white;

            m_totalMasteryLevelsToUnlock = 80;

            m_isUltraInstinct = true;
            m_hasCutscene = true;
            // UI_White is set as the mastered hair material; every other form here leaves it null.
            m_masteredHairMaterialOverride = BaseAssets.UI_White;

            m_chestScale = 1f;
            m_armScale = 1f;
            m_legScale = 1f;
            m_characterModelOverrideName = "";
            m_cameraScale = 1f;
            m_verticalCameraOffset = 0f;
        }
    }
}
