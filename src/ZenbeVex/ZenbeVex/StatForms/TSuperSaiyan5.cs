/*
 * Configures Super Saiyan 5. InitTransformation calls the base setup, then sets the SSJ5 start and
 * looping auras and reuses the SSJ4 cutscene-start aura and the SSJ aura sound. It also sets the
 * ki drain, bonuses and multipliers, and gives the form a white and silver look. Hair index is
 * NONE, as in Super Saiyan 4.
 */
using UnityEngine;

namespace NS_ZenbeVex
{
    public class TSuperSaiyan5 : MainTransformationState
    {
        public override void InitTransformation()
        {
            // Kept first so the values set below are the ones that remain.
            base.InitTransformation();

            m_name = "Super Saiyan 5";
            m_displayName = "Super Saiyan 5";
            m_abbr = "SSJ5";

            m_isBaseForm = false;

            m_startAura = BaseAssets.AuraStart_SSJ5_FX;
            m_cutsceneStartAura = BaseAssets.CutsceneAuraStart_SSJ4_FX;
            m_loopingAura = BaseAssets.Aura_SSJ5_FX;

            m_auraSoundID = BaseSounds.aura_ssj;
            m_startSoundID = BaseSounds.transformation;
            m_cutsceneStartSoundID = 0;
            // A drain of 34, up from 24 in TSuperSaiyan4.
            m_kiDrain = 34f;

            // Damage 300 and armor 450 percent, each above the 200 and 310 of Super Saiyan 4.
            m_damagePercentBonus = KingUtil.PercentToMult(300);
            m_armorPercentBonus = KingUtil.PercentToMult(450);
            m_attackSpeedPercentBonus = KingUtil.PercentToMult(0);
            m_moveSpeedPercentBonus = KingUtil.PercentToMult(0);
            m_healthRegenPercentBonus = KingUtil.PercentToMult(0);

            m_chargeMultMod = 3f;
            m_strainMult = 2.6f;
            // An experience-cost multiplier of 6.5 and 60 mastery levels, against 3.6 and 38 for
            // Super Saiyan 4.
            m_expCostMult = 6.5f;

            m_hairIndex = EHairIndex.NONE;

            m_ssjhairMaterialOverride = BaseAssets.SSJ5_White;
            m_eyeMaterial = BaseAssets.Eye_Silver;
            m_textColor = Color.white;
            m_kiChargeColor = Color.white;

            m_totalMasteryLevelsToUnlock = 60;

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
