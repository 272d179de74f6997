/*
 * Drives the transformation preview on the character select screen. SetupTrainingMenuUI finds the
 * overview button text and the survivor info panel, builds the custom menu and updates the button
 * label. Each time the menu is shown, the menu finds the transformation data on the displayed
 * character and rebuilds the list of transformation states when that data has changed. It then
 * applies the selected transformation's hair, eyes, body scales and aura to the preview model.
 * Selection is stored as a position in TransformationBank's list of chosen transformations, and
 * TransformationBank maps that position to an index into the state array. Hiding the menu resets
 * the preview to the base form.
 */
using RoR2;
using RoR2.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using static NS_ZenbeVex.MainPlugin;

namespace NS_ZenbeVex
{
    public class TrainingMenuUI
    {
        public int m_currentlySelectedHeaderIdx = 0;
        /// <summary>
        /// This value is not a direct index into m_transformationStates. It is a position in the
        /// list of chosen transformations, starts at 1, and goes through
        /// TransformationBank.GetChosenRuntimeTransformationIndex before any lookup.
        /// </summary>
        public int m_selectedTransformationIndex = 1;
        public TransformationState[] m_transformationStates = new TransformationState[0];
        public CharacterTransformationData m_characterTransformationSkillBank;
        private GameObject m_characterSelectUIGO;
        private HGTextMeshProUGUI m_overviewButtonText;
        private GameObject m_characterSelectPanelGO;

        public TransformationState GetTransformationState(int TIndex)
        {
            if (m_transformationStates != null)
            {
                // Index 0 and any index outside the array return null. Callers treat null as
                // nothing to display, so the preview stays as it was.
                if (TIndex > 0 && TIndex < m_transformationStates.Length)
                {
                    return m_transformationStates[TIndex];
                }

                return null;
            }
            return null;
        }

        public bool IsOverviewTabSelected()
        {
            return m_currentlySelectedHeaderIdx == 0;
        }

        public void ConnectCharacterTransformationSkillBank()
        {
            if (MainPlugin.s_characterSelectController != null)
            {
                GameObject instance = GetDisplayInstance(0);
                if (instance != null)
                {
                    CharacterTransformationData charTransData = instance.GetComponentInChildren<CharacterTransformationData>();
                    // The state list is rebuilt, and the selection reset, only when a different
                    // data component is found. Reopening the menu for the same character therefore
                    // keeps the existing array.
                    if (m_characterTransformationSkillBank != charTransData)
                    {
                        m_characterTransformationSkillBank = charTransData;
                        OnCharacterTransformationSkillBankConnected();
                    }
                }
            }
        }

        public void OnCharacterSelected()
        {
            DebugLog("TrainingMenuUI::OnCharacterSelected()");
            if (MainPlugin.GetMainPlugin().IsModCharacterSelected)
            {
                m_overviewButtonText.text = "Transformations";
            }
            else
            {
                m_overviewButtonText.text = "Overview";
            }

            // The cast gives null when no element with this name is registered or when the element
            // has another type. The forwarding step is then skipped.
            UI_TransformationsMenu transUI = UIManager.Get().FindCharacterSelectUIElement("UI_TransformationsMenu") as UI_TransformationsMenu;
            if (transUI != null)
            {
                transUI.OnCharacterSelected();
            }
        }

        private void OnCharacterTransformationSkillBankConnected()
        {
            DebugLog("TrainingMenuUI::OnCharacterTransformationSkillBankConnected()");
            m_transformationStates = TransformationBank.GenerateModifiedTransformations(m_characterTransformationSkillBank);
            ResetSelectedTransformationIndex();

            DisplayTransformationVisualFromSelectedIndex();
        }

        private void ResetSelectedTransformationIndex()
        {
            m_selectedTransformationIndex = 1;
        }


        public void OnStartDisplaying()
        {
            DebugLog("TrainingMenuUI::OnStartDisplaying()");
            ConnectCharacterTransformationSkillBank();
            // Reset and display run here even when the connect step above already did them, so the
            // preview always starts from the first chosen transformation.
            ResetSelectedTransformationIndex();
            DisplayTransformationVisualFromSelectedIndex();
        }
        public void OnEndDisplaying()
        {
            // Restores the default look by finding the loaded transformation named "Base Form",
            // the name TBaseForm sets.
            DisplayTransformationVisual(TransformationBank.FindLoadedTransformation("Base Form") as MainTransformationState);
        }


        public void SetupTrainingMenuUI(CharacterSelectController csc)
        {
            m_characterSelectUIGO = csc.gameObject;
            // This depends on the character select hierarchy containing objects with exactly these
            // names. The label text component sits on the ButtonText child of the overview button.
            m_overviewButtonText = FindTransformRecursive(FindTransformRecursive(m_characterSelectUIGO.transform, "GenericMenuButton (Overview)"), "ButtonText").GetComponent<HGTextMeshProUGUI>();
            m_characterSelectPanelGO = FindTransformRecursive(m_characterSelectUIGO.transform, "SurvivorInfoPanel, Active (Layer: Secondary)").gameObject;

            UIManager.Get().SetupCharacterSelectMenu(m_characterSelectPanelGO);
            UI_TransformationsMenu transUI = UIManager.Get().FindCharacterSelectUIElement("UI_TransformationsMenu") as UI_TransformationsMenu;
            if (transUI != null)
            {
                transUI.Init();
            }
            // The selection is reset and OnCharacterSelected runs, so the button label matches the
            // character that is already chosen when the menu is built.
            ResetSelectedTransformationIndex();
            OnCharacterSelected();
            DebugLog("TrainingMenuUI::SetupTrainingMenuUI()");
        }

        public void DisplayTransformationVisualFromSelectedIndex()
        {
            int chosenTransformationIndex = TransformationBank.GetChosenRuntimeTransformationIndex(m_selectedTransformationIndex);
            TransformationState ts = GetTransformationState(chosenTransformationIndex);
            if (ts != null)
            {
                DisplayTransformationVisual(ts as MainTransformationState);
            }
        }

        public void DisplayTransformationVisual(MainTransformationState mTState)
        {
            if (MainPlugin.s_characterSelectController != null)
            {
                GameObject instance = GetDisplayInstance(0);
                if (instance != null)
                {
                    CharacterModelSwapBase modelSwap = instance.GetComponentInChildren<CharacterModelSwapBase>();
                    if (modelSwap != null)
                    {
                        // The preview model takes its hair, eyes, hair material override,
                        // abbreviation, chest, arm and leg scales and model override from the
                        // state.
                        modelSwap.ChangeBodyMain(mTState.GetHairIndex(), mTState.GetEyeMaterial(), mTState.GetSSJHairMaterialOverride(), mTState.GetAbbreviation(), mTState.GetChestScale(), mTState.GetArmScale(), mTState.GetLegScale(), mTState.GetCharacterModelOverrideName());
                        // The looping aura is placed one unit above the model's origin.
                        modelSwap.ChangeLoopingAura(mTState.GetLoopingAura(), ETransformationType.MAIN, new Vector3(0f, 1f, 0f));
                    }
                }
            }
        }

        public void RemoveSelectedTransformation()
        {
            TransformationBank.RemoveChosenRuntimeTransformationIndex(m_selectedTransformationIndex);
            m_selectedTransformationIndex--;
            // The selection moves back one entry and is clamped to the valid positions. For
            // example, removing position 3 when 3 entries remain gives 2, clamped to the range 1
            // to 2, so 2. Removing position 1 gives 0, which is raised back to 1.
            m_selectedTransformationIndex = Mathf.Clamp(m_selectedTransformationIndex, 1, TransformationBank.GetChosenRuntimeTransformationIndexesCount() - 1);
            DisplayTransformationVisualFromSelectedIndex();
        }
    }
}
