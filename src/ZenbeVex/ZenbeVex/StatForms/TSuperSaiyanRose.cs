/*
 * Initializes Super Saiyan Rose. InitTransformation runs the base and then assigns the SSR auras
 * and sound, ki drain, bonuses with 45 percent health regen, and multipliers. It also sets the
 * rose hair and eye materials, CustomColors.Purple for text and ki charge, 61 mastery levels and
 * neutral scales. No UnityEngine using appears, as only CustomColors is referenced for color.
 */
namespace NS_ZenbeVex
{

    public class TSuperSaiyanRose : MainTransformationState
    {
        public override void InitTransformation()
        {
            // Called first so the values below replace any the base assigned.
            base.InitTransformation();

            m_name = "Super Saiyan Rose";
            m_displayName = "Super Saiyan Rose";
            // SSR is this form's abbreviation; Super Saiyan Rage uses SSRg.
            m_abbr = "SSR";

            m_isBaseForm = false;

            m_startAura = BaseAssets.AuraStart_SSR_FX;
            m_cutsceneStartAura = null;
            m_loopingAura = BaseAssets.Aura_SSR_FX;

            m_auraSoundID = BaseSounds.aura_ssr;
            m_startSoundID = BaseSounds.transformation;
            m_cutsceneStartSoundID = 0;

            m_kiDrain = 36f;

            m_damagePercentBonus = KingUtil.PercentToMult(295);
            // Armor 420 and damage 295, close to TSuperSaiyanBlue's 400 and 275.
            m_armorPercentBonus = KingUtil.PercentToMult(420);
            m_attackSpeedPercentBonus = KingUtil.PercentToMult(0);
            m_moveSpeedPercentBonus = KingUtil.PercentToMult(0);
            m_healthRegenPercentBonus = KingUtil.PercentToMult(45);

            m_chargeMultMod = 2.75f;
            m_strainMult = 1.9f;
            m_expCostMult = 5.1f;

            m_hairIndex = EHairIndex.SSJ;

            m_ssjhairMaterialOverride = BaseAssets.SSR_Rose;
            m_eyeMaterial = BaseAssets.Eye_Rose;
            m_textColor = CustomColors.Purple;
            m_kiChargeColor = CustomColors.Purple;

            m_totalMasteryLevelsToUnlock = 61;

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
