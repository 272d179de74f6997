/*
 * Sets up Super Saiyan God 3. InitTransformation calls the base and then reuses TSuperSaiyanGod's
 * auras, sound, red materials and colors. It switches to the SSJ3 hair index and raises ki drain,
 * bonuses and multipliers, and sets body scales back to 1.
 */
using UnityEngine;

namespace NS_ZenbeVex
{

    public class TSuperSaiyanGod3 : MainTransformationState
    {
        public override void InitTransformation()
        {
            // Runs before the assignments so they take effect over any base defaults.
            base.InitTransformation();

            m_name = "Super Saiyan God 3";
            m_displayName = "Super Saiyan God 3";
            m_abbr = "SSG3";

            m_isBaseForm = false;

            m_startAura = BaseAssets.AuraStart_SSG_FX;
            m_cutsceneStartAura = null;
            m_loopingAura = BaseAssets.Aura_SSG_FX;

            m_auraSoundID = BaseSounds.aura_ssg;
            m_startSoundID = BaseSounds.transformation;
            m_cutsceneStartSoundID = 0;

            // A ki drain of 41, against 26 for Super Saiyan God.
            m_kiDrain = 41f;

            m_damagePercentBonus = KingUtil.PercentToMult(330);
            // The armor argument of 320 is below the damage argument of 330. No other form here
            // passes less for armor than for damage.
            m_armorPercentBonus = KingUtil.PercentToMult(320);
            m_attackSpeedPercentBonus = KingUtil.PercentToMult(0);
            m_moveSpeedPercentBonus = KingUtil.PercentToMult(0);
            m_healthRegenPercentBonus = KingUtil.PercentToMult(43);

            m_chargeMultMod = 3.3f;
            // A strain multiplier of 3.5, up from 2.2 in TSuperSaiyanGod.
            m_strainMult = 3.5f;
            m_expCostMult = 5.4f;

            m_hairIndex = EHairIndex.SSJ3;

            m_ssjhairMaterialOverride = BaseAssets.SSG_Red;
            m_eyeMaterial = BaseAssets.Eye_Red;
            m_textColor = Color.red;
            m_kiChargeColor = CustomColors.Orange;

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
