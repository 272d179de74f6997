/*
 * Defines Super Saiyan Rage. InitTransformation runs the base setup and then assigns the SSRg
 * start, cutscene-start and looping auras with the SSJ3 aura sound, ki drain, bonuses, multipliers
 * and yellow hair. Blank eyes, the mastery count and enlarged chest, arm and leg scales follow.
 * m_hasCutscene is true here, one of only two forms with a cutscene.
 */
using UnityEngine;

namespace NS_ZenbeVex
{
    public class TSuperSaiyanRage : MainTransformationState
    {
        public override void InitTransformation()
        {
            // Must precede the assignments so the base cannot reset them.
            base.InitTransformation();

            m_name = "Super Saiyan Rage";
            m_displayName = "Super Saiyan Rage";
            // The abbreviation SSRg keeps this form distinct from SSR, used by TSuperSaiyanRose.
            m_abbr = "SSRg";

            m_isBaseForm = false;

            m_startAura = BaseAssets.AuraStart_SSRg_FX;
            m_cutsceneStartAura = BaseAssets.CutsceneAuraStart_SSRg_FX;
            m_loopingAura = BaseAssets.Aura_SSRg_FX;

            m_auraSoundID = BaseSounds.aura_ssj3;
            m_startSoundID = BaseSounds.transformation;
            m_cutsceneStartSoundID = 0;

            m_kiDrain = 24f;

            m_damagePercentBonus = KingUtil.PercentToMult(250);
            m_armorPercentBonus = KingUtil.PercentToMult(400);
            m_attackSpeedPercentBonus = KingUtil.PercentToMult(0);
            m_moveSpeedPercentBonus = KingUtil.PercentToMult(0);
            m_healthRegenPercentBonus = KingUtil.PercentToMult(20);

            m_chargeMultMod = 2.4f;
            // Strain 3.5 with experience cost 4.08.
            m_strainMult = 3.5f;
            m_expCostMult = 4.08f;

            m_hairIndex = EHairIndex.SSJ;

            m_ssjhairMaterialOverride = BaseAssets.SSJ_Yellow;
            m_eyeMaterial = BaseAssets.Eye_Blank;
            m_textColor = Color.yellow;
            m_kiChargeColor = Color.yellow;

            m_totalMasteryLevelsToUnlock = 48;

            m_isUltraInstinct = false;
            // Set to true, as in TUltraInstinct.
            m_hasCutscene = true;
            m_masteredHairMaterialOverride = null;

            m_chestScale = 1.1f;
            m_armScale = 1.1f;
            m_legScale = 1.2f;
            m_characterModelOverrideName = "";
            m_cameraScale = 1f;
            m_verticalCameraOffset = 0f;
        }
    }
}
