/*
 * Defines the Super Saiyan 3 form. The InitTransformation override first runs the inherited setup,
 * then writes the form's labels, the SSJ start aura with the SSJ3 looping aura and sound, ki
 * drain, bonuses, multipliers, the SSJ3 hair index, materials, colors, mastery count and neutral
 * body and camera scales.
 */
using UnityEngine;

namespace NS_ZenbeVex
{
    public class TSuperSaiyan3 : MainTransformationState
    {
        public override void InitTransformation()
        {
            // Comes first so that the form-specific values below replace whatever the base
            // assigned.
            base.InitTransformation();

            m_name = "Super Saiyan 3";
            m_displayName = "Super Saiyan 3";
            m_abbr = "SSJ3";

            m_isBaseForm = false;

            m_startAura = BaseAssets.AuraStart_SSJ_FX;
            m_cutsceneStartAura = null;
            m_loopingAura = BaseAssets.Aura_SSJ3_FX;

            m_auraSoundID = BaseSounds.aura_ssj3;
            m_startSoundID = BaseSounds.transformation;
            m_cutsceneStartSoundID = 0;

            // A ki drain of 20 is well above the 12 of TSuperSaiyan2.
            m_kiDrain = 20f;

            m_damagePercentBonus = KingUtil.PercentToMult(170);
            m_armorPercentBonus = KingUtil.PercentToMult(170);
            m_attackSpeedPercentBonus = KingUtil.PercentToMult(0);
            m_moveSpeedPercentBonus = KingUtil.PercentToMult(0);
            m_healthRegenPercentBonus = KingUtil.PercentToMult(0);

            m_chargeMultMod = 1.8f;
            // A strain multiplier of 2.5 against 1.8 for Super Saiyan 2. An experience-cost
            // multiplier of 3.6 against 2.4.
            m_strainMult = 2.5f;
            m_expCostMult = 3.6f;

            // Selects the SSJ3 hair index rather than SSJ, as TSuperSaiyanBlue3 and
            // TSuperSaiyanGod3 also do.
            m_hairIndex = EHairIndex.SSJ3;

            m_ssjhairMaterialOverride = BaseAssets.SSJ_Yellow;
            m_eyeMaterial = BaseAssets.Eye_Cyan;
            m_textColor = Color.yellow;
            m_kiChargeColor = Color.yellow;

            m_totalMasteryLevelsToUnlock = 30;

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
