/*
 * Sets up Super Saiyan 4. After the base initializer, InitTransformation assigns the SSJ4 start,
 * cutscene-start and looping auras and the SSJ aura sound. It also sets the ki drain, bonuses and
 * multipliers. The look departs from the yellow forms: no hair index, with black hair and eye
 * materials, but yellow text and ki-charge colors.
 */
using UnityEngine;

namespace NS_ZenbeVex
{
    public class TSuperSaiyan4 : MainTransformationState
    {
        public override void InitTransformation()
        {
            // Must precede the assignments or the base could reset them.
            base.InitTransformation();

            m_name = "Super Saiyan 4";
            m_displayName = "Super Saiyan 4";
            m_abbr = "SSJ4";

            m_isBaseForm = false;

            m_startAura = BaseAssets.AuraStart_SSJ4_FX;
            m_cutsceneStartAura = BaseAssets.CutsceneAuraStart_SSJ4_FX;
            m_loopingAura = BaseAssets.Aura_SSJ4_FX;

            m_auraSoundID = BaseSounds.aura_ssj;
            m_startSoundID = BaseSounds.transformation;
            m_cutsceneStartSoundID = 0;
            m_kiDrain = 24f;

            // Armor gets 310 percent while damage gets 200, so the two bonuses are not equal here.
            m_damagePercentBonus = KingUtil.PercentToMult(200);
            m_armorPercentBonus = KingUtil.PercentToMult(310);
            m_attackSpeedPercentBonus = KingUtil.PercentToMult(0);
            m_moveSpeedPercentBonus = KingUtil.PercentToMult(0);
            m_healthRegenPercentBonus = KingUtil.PercentToMult(0);

            m_chargeMultMod = 2f;
            m_strainMult = 2f;
            m_expCostMult = 3.6f;

            // Hair index NONE is paired with the Base_Black hair material override and black eyes.
            m_hairIndex = EHairIndex.NONE;

            m_ssjhairMaterialOverride = BaseAssets.Base_Black;
            m_eyeMaterial = BaseAssets.Eye_Black;
            m_textColor = Color.yellow;
            m_kiChargeColor = Color.yellow;

            m_totalMasteryLevelsToUnlock = 38;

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
