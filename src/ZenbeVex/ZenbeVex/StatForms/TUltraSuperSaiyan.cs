/*
 * Sets up Ultra Super Saiyan. InitTransformation runs the base initializer and then assigns the
 * SSJ auras and sound, ki drain, and damage and armor bonuses. It also sets reduced attack and
 * move speed arguments, multipliers, yellow hair with blank eyes, the mastery count and a
 * bulked-up body scale.
 */
using UnityEngine;

namespace NS_ZenbeVex
{
    public class TUltraSuperSaiyan : MainTransformationState
    {

        public override void InitTransformation()
        {
            // Comes first so the assignments below are the ones kept.
            base.InitTransformation();

            m_name = "Ultra Super Saiyan";
            m_displayName = "Ultra Super Saiyan";
            m_abbr = "USSJ";

            m_isBaseForm = false;

            m_startAura = BaseAssets.AuraStart_SSJ_FX;
            m_cutsceneStartAura = null;
            m_loopingAura = BaseAssets.Aura_SSJ_FX;

            m_auraSoundID = BaseSounds.aura_ssj;
            m_startSoundID = BaseSounds.transformation;
            m_cutsceneStartSoundID = 0;

            m_kiDrain = 12f;

            m_damagePercentBonus = KingUtil.PercentToMult(90);
            m_armorPercentBonus = KingUtil.PercentToMult(90);
            // The attack speed (-30) and move speed (-20) arguments are the only negative
            // percentages passed among these forms.
            m_attackSpeedPercentBonus = KingUtil.PercentToMult(-30);
            m_moveSpeedPercentBonus = KingUtil.PercentToMult(-20);
            m_healthRegenPercentBonus = KingUtil.PercentToMult(0);

            m_chargeMultMod = 1.42f;
            m_strainMult = 2f;
            // An experience-cost multiplier of 10, the largest here.
            m_expCostMult = 10f;

            m_hairIndex = EHairIndex.SSJ;

            m_ssjhairMaterialOverride = BaseAssets.SSJ_Yellow;
            m_eyeMaterial = BaseAssets.Eye_Blank;
            m_textColor = Color.yellow;
            m_kiChargeColor = Color.yellow;

            m_totalMasteryLevelsToUnlock = 18;

            m_isUltraInstinct = false;
            m_hasCutscene = false;
            m_masteredHairMaterialOverride = null;

            // Chest 1.4 and legs 1.6 are the largest body scales among these forms.
            m_chestScale = 1.4f;
            m_armScale = 1f;
            m_legScale = 1.6f;
            m_characterModelOverrideName = "";
            m_cameraScale = 1f;
            m_verticalCameraOffset = 0f;
        }
    }
}
