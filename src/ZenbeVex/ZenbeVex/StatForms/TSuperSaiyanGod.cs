/*
 * Configures the Super Saiyan God form. InitTransformation runs the base initializer, then assigns
 * the SSG auras and sound, ki drain, bonuses including 20 percent health regen, and multipliers.
 * It also sets NORMAL hair with the red hair and eye materials, red text with orange ki charge,
 * the mastery count and body scales.
 */
using UnityEngine;

namespace NS_ZenbeVex
{
    public class TSuperSaiyanGod : MainTransformationState
    {
        public override void InitTransformation()
        {
            // Goes first so none of the values below is overwritten by the base.
            base.InitTransformation();

            m_name = "Super Saiyan God";
            m_displayName = "Super Saiyan God";
            m_abbr = "SSG";

            m_isBaseForm = false;

            m_startAura = BaseAssets.AuraStart_SSG_FX;
            m_cutsceneStartAura = null;
            m_loopingAura = BaseAssets.Aura_SSG_FX;

            m_auraSoundID = BaseSounds.aura_ssg;
            m_startSoundID = BaseSounds.transformation;
            m_cutsceneStartSoundID = 0;

            m_kiDrain = 26f;

            m_damagePercentBonus = KingUtil.PercentToMult(225);
            m_armorPercentBonus = KingUtil.PercentToMult(300);
            m_attackSpeedPercentBonus = KingUtil.PercentToMult(0);
            m_moveSpeedPercentBonus = KingUtil.PercentToMult(0);
            m_healthRegenPercentBonus = KingUtil.PercentToMult(20);

            m_chargeMultMod = 2.25f;
            m_strainMult = 2.2f;
            m_expCostMult = 4.8f;

            // Uses the NORMAL hair index, which no other form here sets.
            m_hairIndex = EHairIndex.NORMAL;

            m_ssjhairMaterialOverride = BaseAssets.SSG_Red;
            m_eyeMaterial = BaseAssets.Eye_Red;
            m_textColor = Color.red;
            // The ki charge color is CustomColors.Orange, while the text is Color.red.
            m_kiChargeColor = CustomColors.Orange;

            m_totalMasteryLevelsToUnlock = 40;

            m_isUltraInstinct = false;
            m_hasCutscene = false;
            m_masteredHairMaterialOverride = null;

            m_chestScale = 1f;
            // Arm and leg scales of .9 are the only values below 1 among these forms.
            m_armScale = .9f;
            m_legScale = .9f;
            m_characterModelOverrideName = "";
            m_cameraScale = 1f;
            m_verticalCameraOffset = 0f;
        }
    }
}
