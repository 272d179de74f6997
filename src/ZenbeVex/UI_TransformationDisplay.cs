/*
 * Keeps a HUD panel in step with a character's current main transformation. The constructor finds
 * the panel's widgets by child name, and Init attaches the transformation and power level
 * handlers. Until Init has run, ValidateElement fails and DrawElement does nothing. Each
 * DrawElement call counts down the level-up effect, writes the power level, and then, when there
 * is a current main form, its name, mastery, exp bar and the next-form line.
 * CreateTransformationInfoText is static and builds a form's description without a panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NS_ZenbeVex
{
    public class UI_TransformationDisplay : UI_Element
    {
        private const float LevelUpFXDuration = 1.5f;

        public UI_TransformationDisplay(GameObject newUIGO)
        {
            m_uiGO = newUIGO;
            // Each widget is searched for by name anywhere below the panel's root, so the UI
            // prefab's children must carry exactly these names.
            m_nameText = MainPlugin.FindTransformRecursive(m_uiGO.transform, "TransformationNameText").GetComponent<Text>();
            m_masteryLevelText = MainPlugin.FindTransformRecursive(m_uiGO.transform, "MasteryLevelText").GetComponent<Text>();
            m_expBar = MainPlugin.FindTransformRecursive(m_uiGO.transform, "ExpBar").GetComponent<Image>();
            m_nextTransformationText = MainPlugin.FindTransformRecursive(m_uiGO.transform, "NextTransformationText").GetComponent<Text>();
            m_nextTransformationIcon = MainPlugin.FindTransformRecursive(m_uiGO.transform, "NextTransformationIcon").GetComponent<Image>();
            m_powerLevelText = MainPlugin.FindTransformRecursive(m_uiGO.transform, "PowerLevelText").GetComponent<Text>();
            m_levelUpFX = MainPlugin.FindTransformRecursive(m_uiGO.transform, "LevelUpFX").gameObject;
            // The level-up effect starts hidden and only StartLevelUpFX shows it.
            m_levelUpFX.SetActive(false);
        }
        /// <summary>
        /// The result is whatever InternalInit returns. The two handlers are stored first so that
        /// they are in place for it.
        /// </summary>
        public bool Init(TransformationHandler newParent, PowerLevelHandler newPowerLevelHandler, string uniqueSkillFamilyName)
        {
            m_parent = newParent;
            m_powerLevelHandler = newPowerLevelHandler;
            return InternalInit();
        }
        public override bool ValidateElement()
        {
            if (m_parent == null || m_powerLevelHandler == null) { return false; }
            return true;
        }
        public void StartLevelUpFX()
        {
            // Calling this again while the effect is still showing restarts the full 1.5 seconds.
            m_levelUpFXTimeLeft = LevelUpFXDuration;
            m_levelUpFX.SetActive(true);
        }
        public override void DrawElement()
        {
            if (!ValidateElement()) { return; }

            if (m_levelUpFXTimeLeft > 0.0f)
            {
                // Unscaled time is used so the effect still times out while the game's time scale
                // is slowed or zero.
                m_levelUpFXTimeLeft -= Time.unscaledDeltaTime;
                m_levelUpFX.SetActive(m_levelUpFXTimeLeft > 0.0f);
            }

            // "n0" rounds and groups thousands; for example, 12345.6 shows as "12,346" under a
            // culture that uses commas.
            m_powerLevelText.text = "Power Level: " + m_powerLevelHandler.GetPowerLevel().ToString("n0");

            MainTransformationState currentState = m_parent.GetCurrentTransformationState(ETransformationType.MAIN) as MainTransformationState;
            // With no current main form, only the power level and the level-up effect are updated
            // this call.
            if (currentState == null) { return; }

            m_nameText.text = currentState.GetDisplayName();
            m_nameText.color = currentState.GetTextColor();
            m_masteryLevelText.text = "Mastery Lv. " + currentState.RuntimeValues.GetCurrentLevel().ToString();
            // Image.fillAmount clamps the ratio into 0..1.
            m_expBar.fillAmount = currentState.RuntimeValues.GetExpRatio();

            // There are three outcomes. With no next form, or one that
            // CanUltraInstinctTransformation rejects, the panel shows the max-reached icon. If the
            // next form is available, it shows that form's name. Otherwise it shows the lock with
            // the levels still needed.
            MainTransformationState nextState = m_parent.GetCurrentNextMainTransformation();
            //A hidden form (Ultra Instinct before its first use) can't be cycled into, so it isn't shown as the next one
            if (nextState == null || !m_parent.CanUltraInstinctTransformation(nextState))
            {
                m_nextTransformationText.text = "Max Transformation Reached";
                m_nextTransformationIcon.sprite = BaseAssets.Transformation_MaxReached;
            }
            else if (m_parent.IsCurrentNextMainTransformationAvailable())
            {
                m_nextTransformationText.text = "Next: " + nextState.GetDisplayName();
                m_nextTransformationIcon.sprite = BaseAssets.Transformation_Available;
            }
            else
            {
                // For example, with 3 levels left this reads "Next Locked: 3 Mastery Levels To
                // Go".
                m_nextTransformationText.text = "Next Locked: " + m_parent.GetMasteryLevelsUntilNextUnlock().ToString() + " Mastery Levels To Go";
                m_nextTransformationIcon.sprite = BaseAssets.LockSymbol;
            }
        }

        // The form's bonuses, ki drain and unlock requirement; without a handler (character select) no progress is known
        public static string CreateTransformationInfoText(MainTransformationState mTState, TransformationHandler transformationHandler, bool showUnlockRequirement)
        {
            string infoText = "";
            foreach (BonusStat bonusStat in mTState.GenerateBonusStateBundle().GetAllBonusStats())
            {
                // Bonus stats whose base and multiplier are both zero are left out of the list.
                if (bonusStat.BaseValue != 0.0f || bonusStat.MultValue != 0.0f)
                {
                    infoText += bonusStat.GetStatDisplay() + "\n";
                }
            }

            float kiDrain = mTState.GetKiDrainWithMastery();
            // A drain of 2.5 shows as "Ki Drain: 2.5/s" in the ki colour, and a drain of zero or
            // less shows "No Ki Drain".
            infoText += (kiDrain > 0.0f ? "Ki Drain: " + MainPlugin.ColorText(kiDrain.ToString("n1") + "/s", MainPlugin.KI_HEX_COLOUR) : "No Ki Drain") + "\n";

            // A base form never gets an unlock line, even when one is asked for.
            if (showUnlockRequirement && !mTState.IsBaseForm())
            {
                infoText += "Unlocks At " + MainPlugin.ColorText(mTState.GetTotalMasteryLevelsToUnlock().ToString() + " Total Mastery Levels", MainPlugin.EXTRAINFO_HEX_COLOUR);
                if (transformationHandler != null)
                {
                    // With a handler, this reads, for example, "Unlocks At 10 Total Mastery Levels
                    // (4 Now)". At character select there is no handler, so the part in brackets
                    // is left off.
                    infoText += " (" + transformationHandler.GetTotalMasteryLevels().ToString() + " Now)";
                }
            }

            // Every line so far ends in a newline, so trimming removes the one that would
            // otherwise trail the last line.
            return infoText.TrimEnd('\n');
        }

        private TransformationHandler m_parent;
        private PowerLevelHandler m_powerLevelHandler;
        /// <summary>
        /// Zero or less means the level-up effect isn't running, and DrawElement leaves it alone.
        /// </summary>
        private float m_levelUpFXTimeLeft = 0.0f;
        //Visual-Only Functionality
        private Text m_nameText;
        private Text m_masteryLevelText;
        private Image m_expBar;
        private Text m_nextTransformationText;
        private Image m_nextTransformationIcon;
        private Text m_powerLevelText;
        private GameObject m_levelUpFX;
    }
}
