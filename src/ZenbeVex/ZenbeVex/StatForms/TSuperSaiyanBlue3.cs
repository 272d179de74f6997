/*
 * Initializes Super Saiyan Blue 3. InitTransformation starts from the base setup and then assigns
 * fields with the same SSB auras, sound, materials and colors as TSuperSaiyanBlue, but with the
 * SSJ3 hair index. Ki drain, bonuses, multipliers and mastery count are raised.
 */
using UnityEngine;

namespace NS_ZenbeVex
{

    public class TSuperSaiyanBlue3 : MainTransformationState
    {
        public override void InitTransformation()
        {
            // Comes first; any base assignment to the fields below is superseded by this form's
            // values.
            base.InitTransformation();

            m_name = "Super Saiyan Blue 3";
            m_displayName = "Super Saiyan Blue 3";
            m_abbr = "SSB3";

            m_isBaseForm = false;

            m_startAura = BaseAssets.AuraStart_SSB_FX;
            m_cutsceneStartAura = null;
            m_loopingAura = BaseAssets.Aura_SSB_FX;

            m_auraSoundID = BaseSounds.aura_ssb;
            m_startSoundID = BaseSounds.transformation;
            m_cutsceneStartSoundID = 0;

            // A drain of 56, compared with 31 for plain Super Saiyan Blue.
            m_kiDrain = 56f;

            m_damagePercentBonus = KingUtil.PercentToMult(420);
            m_armorPercentBonus = KingUtil.PercentToMult(420);
            m_attackSpeedPercentBonus = KingUtil.PercentToMult(0);
            m_moveSpeedPercentBonus = KingUtil.PercentToMult(0);
            // Passes 60 for health regen, 420 for damage and armor, and 4 as the charge modifier.
            m_healthRegenPercentBonus = KingUtil.PercentToMult(60);

            m_chargeMultMod = 4f;
            m_strainMult = 3.1f;
            m_expCostMult = 6.6f;

            m_hairIndex = EHairIndex.SSJ3;

            m_ssjhairMaterialOverride = BaseAssets.SSB_Blue;
            m_eyeMaterial = BaseAssets.Eye_Cyan;
            m_textColor = Color.cyan;
            m_kiChargeColor = CustomColors.LightBlue;

            // Requires 76 mastery levels, 20 more than TSuperSaiyanBlue.
            m_totalMasteryLevelsToUnlock = 76;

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
