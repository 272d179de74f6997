/*
 * Sets up Super Saiyan Blue Evolved. InitTransformation runs the base initializer, then assigns
 * the SSBE start and looping auras, the SSB aura sound, ki drain, bonuses, multipliers, SSBE hair
 * and blue eye materials, and CustomColors.Blue for text and ki charge. It then sets the mastery
 * count and slightly enlarged chest and arms. No UnityEngine using is present, as no Color member
 * is referenced.
 */
namespace NS_ZenbeVex
{
    public class TSuperSaiyanBlueEvolved : MainTransformationState
    {
        public override void InitTransformation()
        {
            // Precedes every assignment so the base setup cannot override them.
            base.InitTransformation();

            m_name = "Super Saiyan Blue Evolved";
            m_displayName = "Super Saiyan Blue Evolved";
            m_abbr = "SSBE";

            m_isBaseForm = false;

            m_startAura = BaseAssets.AuraStart_SSBE_FX;
            m_cutsceneStartAura = null;
            m_loopingAura = BaseAssets.Aura_SSBE_FX;

            m_auraSoundID = BaseSounds.aura_ssb;
            m_startSoundID = BaseSounds.transformation;
            m_cutsceneStartSoundID = 0;

            m_kiDrain = 38f;

            // Damage 320 and armor 500 percent, with 50 for health regen.
            m_damagePercentBonus = KingUtil.PercentToMult(320);
            m_armorPercentBonus = KingUtil.PercentToMult(500);
            m_attackSpeedPercentBonus = KingUtil.PercentToMult(0);
            m_moveSpeedPercentBonus = KingUtil.PercentToMult(0);
            m_healthRegenPercentBonus = KingUtil.PercentToMult(50);


            m_chargeMultMod = 3f;
            m_strainMult = 1.6f;
            m_expCostMult = 6f;

            m_hairIndex = EHairIndex.SSJ;

            m_ssjhairMaterialOverride = BaseAssets.SSBE_Blue;
            m_eyeMaterial = BaseAssets.Eye_Blue;
            m_textColor = CustomColors.Blue;
            m_kiChargeColor = CustomColors.Blue;

            // Seventy-eight mastery levels, two more than TSuperSaiyanBlue3.
            m_totalMasteryLevelsToUnlock = 78;

            m_isUltraInstinct = false;
            m_hasCutscene = false;
            m_masteredHairMaterialOverride = null;

            // Chest 1.05 and arm 1.1, with legs left at 1.
            m_chestScale = 1.05f;
            m_armScale = 1.1f;
            m_legScale = 1f;
            m_characterModelOverrideName = "";
            m_cameraScale = 1f;
            m_verticalCameraOffset = 0f;
        }
    }
}
