/*
 * Drives the transformation panel on the character-select screen: a list of the chosen main
 * transformations, a tooltip for the selected one, and a toggleable list of leftover
 * transformations that can be added. Init must run first to find the children by name and wire the
 * Remove and ShowMore buttons. Each DrawElement shows the panel only while the mod character and
 * the overview tab are selected. It builds or destroys rows when that state flips, then refreshes
 * the tooltip and highlight. Selection, removal and the skill bank live in MainPlugin's
 * training-menu object; the chosen set lives in TransformationBank.
 */
using JetBrains.Annotations;
using R2API;
using RoR2;
using RoR2.Skills;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace NS_ZenbeVex
{
    public class UI_TransformationsMenu : UI_Element
    {
        /// <summary>
        /// Only stores the clone; child lookups wait for Init.
        /// </summary>
        public UI_TransformationsMenu(GameObject newUIGO) { m_uiGO = newUIGO; }
        public bool Init()
        {
            m_transformationListContent = MainPlugin.FindTransformRecursive(m_uiGO.transform, "TransformationList_Content");
            m_extraTransformationListContent = MainPlugin.FindTransformRecursive(m_uiGO.transform, "ExtraTransformationList_Content");
            m_mainTooltip = MainPlugin.FindTransformRecursive(m_uiGO.transform, "Tooltip_main").gameObject;
            m_mainTooltipText = MainPlugin.FindTransformRecursive(m_uiGO.transform, "Tooltip_main_text").GetComponent<Text>();
            m_mainToolTipSkillImage = MainPlugin.FindTransformRecursive(m_uiGO.transform, "Tooltip_main_skill_image").GetComponent<Image>();
            m_mainToolTipTransformationNameText = MainPlugin.FindTransformRecursive(m_uiGO.transform, "Tooltip_main_transformation_name_text").GetComponent<Text>();
            m_mainToolTipSkillText = MainPlugin.FindTransformRecursive(m_uiGO.transform, "Tooltip_main_skill_text").GetComponent<Text>();
            m_mainToolTipSkillNameText = MainPlugin.FindTransformRecursive(m_uiGO.transform, "Tooltip_main_skill_name_text").GetComponent<Text>();

            m_extraTransformationsList = MainPlugin.FindTransformRecursive(m_uiGO.transform, "ExtraTransformationList").gameObject;
            // Each call to Init adds another pair of button listeners.
            m_removeTransformationButton = MainPlugin.FindTransformRecursive(m_uiGO.transform, "Remove_Button").GetComponent<Button>();
            m_removeTransformationButton.onClick.AddListener(() => { OnRemoveClicked(); });

            m_showExtraTransformationButton = MainPlugin.FindTransformRecursive(m_uiGO.transform, "ShowMore_Button").GetComponent<Button>();
            m_showExtraTransformationButton.onClick.AddListener(() => { OnShowExtraTransformationsClicked(); });

            m_uiGO.transform.localScale = new Vector3(9.3531f, 9.3531f, 9.3531f);

            // The init result is returned even when the Offset child is missing, because
            // ApplyCharacterSelectMenuOffset just returns in that case.
            bool result = InternalInit();
            ApplyCharacterSelectMenuOffset();
            return result;
        }
        private void ApplyCharacterSelectMenuOffset()
        {
            //We adjust the offset of the TransformationSelectMenu to start below the character select menu
            //We do it here as opposed to inside the UnityEditor as it gives us more control if we decide to make it dynamic in the future.
            RectTransform offsetAnchor = MainPlugin.FindTransformRecursive(m_uiGO.transform, "Offset") as RectTransform;
            // Nothing moves if Offset is missing or is a plain Transform, since the cast then
            // yields null.
            if (offsetAnchor == null) { return; }
            Vector2 newAnchorPos = offsetAnchor.anchoredPosition;
            // Only the y anchor changes, to 25; x keeps its authored value.
            newAnchorPos.y = 25.0f;
            offsetAnchor.anchoredPosition = newAnchorPos;
        }
        public override bool ValidateElement()
        {
            // Valid as soon as the clone exists; nothing from the training menu is checked here.
            if(m_uiGO == null) { return false; }
            return true;
        }
        public override void DrawElement()
        {
            if (!ValidateElement()) { return; }

            // The active state is set before the transition check, so OnStartDisplaying and
            // OnEndDisplaying run with the panel already shown or hidden.
            m_uiGO.SetActive(CanDisplayUI());
            CheckIsCurrentlyDisplaying();

            // When hidden, the tooltip, highlight and button state are left untouched.
            if (!CanDisplayUI()) { return; }

            // The skill bank is reconnected on every visible draw before UpdateTooltip reads it.
            MainPlugin.GetMainPlugin().GetTrainingMenuUI().ConnectCharacterTransformationSkillBank();
            UpdateTooltip();
            HighlightSelectedTransformationElement();
            // The tooltip and the extra list share space: exactly one is shown, chosen by
            // m_displayExtraTransformationList.
            m_mainTooltip.SetActive(!m_displayExtraTransformationList);
            m_extraTransformationsList.SetActive(m_displayExtraTransformationList);
            // Remove is enabled only while the count is above 1: 2 allows removal, 1 disables it.
            m_removeTransformationButton.interactable = TransformationBank.GetChosenRuntimeMainTransformationIndexesCount(false, false) > 1;
        }
        private void OnRemoveClicked()
        {
            // After the training menu removes the selection, the main list is rebuilt; the extra
            // list is rebuilt only when it is open.
            MainPlugin.GetMainPlugin().GetTrainingMenuUI().RemoveSelectedTransformation();
            RefreshTransformationList();
            if (m_displayExtraTransformationList) { RefreshExtraTransformationList(); }
        }
        private void OnShowExtraTransformationsClicked()
        {
            // Closing leaves the extra rows in place and DrawElement just hides their list;
            // opening rebuilds them from the current leftovers.
            m_displayExtraTransformationList = !m_displayExtraTransformationList;
            if (m_displayExtraTransformationList) { RefreshExtraTransformationList(); }
        }
        private void UpdateTooltip()
        {
            // The selected list position is mapped to a transformation index before the state
            // lookup.
            int chosenIndex = TransformationBank.GetChosenRuntimeTransformationIndex(MainPlugin.GetMainPlugin().GetTrainingMenuUI().m_selectedTransformationIndex);
            MainTransformationState transformationState = MainPlugin.GetMainPlugin().GetTrainingMenuUI().GetTransformationState(chosenIndex) as MainTransformationState;
            // Only a MainTransformationState updates the tooltip; otherwise the previous text and
            // icon remain.
            if(transformationState != null)
            {
                m_mainToolTipTransformationNameText.text = transformationState.GetDisplayName();
                m_mainToolTipTransformationNameText.color = transformationState.GetTextColor();
                m_mainTooltipText.text = GetTransformationTooltipInfo(transformationState);
                // Without a skill bank the raw name is empty, which clears the skill texts and
                // icon below.
                string skillRawName = MainPlugin.GetMainPlugin().GetTrainingMenuUI().m_characterTransformationSkillBank != null ?
                    MainPlugin.GetMainPlugin().GetTrainingMenuUI().m_characterTransformationSkillBank.GetTransformationSkillName(transformationState.GetUniqueSkillNameID()) : "";
                string skillName = "";
                string skillText = "";
                Sprite skillIcon = null;
                if (skillRawName != "")
                {
                    // Resolves the skill by its catalog name; if no SkillDef is found, the skill
                    // fields are cleared as well.
                    SkillDef skillDef = SkillCatalog.GetSkillDef(SkillCatalog.FindSkillIndexByName(skillRawName));
                    if(skillDef != null)
                    {
                        skillName = Language.GetString(skillDef.skillNameToken);
                        skillText = Language.GetString(skillDef.skillDescriptionToken);
                        skillIcon = skillDef.icon;
                    }
                }
                m_mainToolTipSkillNameText.text = skillName;
                m_mainToolTipSkillText.text = skillText;
                m_mainToolTipSkillImage.sprite = skillIcon;
            }
        }
        private void CheckIsCurrentlyDisplaying()
        {
            // Acts only on a change: false to true builds the rows and true to false destroys
            // them, so each runs once per switch rather than on every draw.
            if(m_isCurrentlyDisplaying != CanDisplayUI())
            {
                m_isCurrentlyDisplaying = CanDisplayUI();
                if (m_isCurrentlyDisplaying) { OnStartDisplaying(); }
                else { OnEndDisplaying(); }
            }
        }
        private void OnStartDisplaying()
        {
            MainPlugin.GetMainPlugin().GetTrainingMenuUI().OnStartDisplaying();
            RefreshTransformationList();
        }
        private void OnEndDisplaying()
        {
            MainPlugin.GetMainPlugin().GetTrainingMenuUI().OnEndDisplaying();
            // Only main-list rows are destroyed here; extra rows stay until the next extra
            // refresh.
            RemoveAllTransformationElements();
        }
        public void OnCharacterSelected()
        {
            // The toggle is reset after the refresh, so the next visible draw shows the tooltip
            // rather than the extra list.
            m_uiGO.SetActive(CanDisplayUI());
            if(CanDisplayUI())
            {
                RefreshTransformationList();
            }
            m_displayExtraTransformationList = false;
        }
        private bool CanDisplayUI()
        {
            // Either condition being false hides the panel and, through
            // CheckIsCurrentlyDisplaying, tears the rows down.
            return MainPlugin.GetMainPlugin().IsModCharacterSelected && MainPlugin.GetMainPlugin().GetTrainingMenuUI().IsOverviewTabSelected();
        }
        private string GetTransformationTooltipInfo(MainTransformationState mTState)
        {
            return UI_TransformationDisplay.CreateTransformationInfoText(mTState, null, true); //We don't need to use m_parent or anything here, so it's fine
        }
        public void RefreshTransformationList()
        {
            // Clearing first keeps repeated refreshes from stacking duplicate rows; highlighting
            // last colours the newly built rows.
            RemoveAllTransformationElements();
            PopulateTransformationList();
            HighlightSelectedTransformationElement();
        }
        public void RefreshExtraTransformationList()
        {
            RemoveAllExtraTransformationElements();
            PopulateExtraTransformationList();
        }
        public void PopulateExtraTransformationList()
        {
            GameObject displayInstance = MainPlugin.GetDisplayInstance(0); //Assuming FirstLineDisplayInstance is the character we are currently using!
            // Nothing is listed if that display instance or its CachedCharacterName component is
            // missing.
            if (displayInstance == null) { return; }

            CachedCharacterName cachedCNameComponent = displayInstance.GetComponent<CachedCharacterName>();
            if(cachedCNameComponent == null) { return; }

            // Each extra row's position is its place in this leftover list, and its click passes
            // the transformation index itself rather than a chosen position.
            List<int> leftoverMainTransformationIndexes = TransformationBank.GetLeftoverMainTransformationIndexes(cachedCNameComponent.m_cachedValue);
            for (int cachedIndex = 0; cachedIndex < leftoverMainTransformationIndexes.Count; cachedIndex++)
            {
                int leftoverMainTransformationIndex = leftoverMainTransformationIndexes[cachedIndex];
                TransformationState leftoverTransformationState = MainPlugin.GetMainPlugin().GetTrainingMenuUI().GetTransformationState(leftoverMainTransformationIndex);
                if (leftoverTransformationState == null) { continue; }

                CreateTransformationElement(ref m_extraTransformationListElements, m_extraTransformationListContent,
                cachedIndex, leftoverTransformationState as MainTransformationState, leftoverMainTransformationIndex, true);
            }
        }
        public void PopulateTransformationList()
        {
            int nonBaseForm_i = 0;
            // Rows use a separate counter so they stay contiguous, while the click index is the
            // chosen position. E.g. positions 0 base, 1 A, 2 skipped, 3 B give row 0 = A with
            // index 1 and row 1 = B with index 3.
            for (int i = 0; i < TransformationBank.GetChosenRuntimeTransformationIndexesCount(); i++)
            {
                int chosenIndex = TransformationBank.GetChosenRuntimeTransformationIndex(i);
                TransformationState transformationState = MainPlugin.GetMainPlugin().GetTrainingMenuUI().GetTransformationState(chosenIndex);
                if (transformationState == null || transformationState.IsBaseForm() || transformationState.GetTransformationType() != ETransformationType.MAIN) { continue; }
                if (!(transformationState is MainTransformationState mTState) || mTState.IsUltraInstinct()) { continue; } //Skip Attempting to show Ultra Instinct

                CreateTransformationElement(ref m_transformationListElements, m_transformationListContent,
                    nonBaseForm_i, mTState, i, false);
                nonBaseForm_i++;
            }
        }
        private void CreateTransformationElement(ref DynamicArray<GameObject> goArray,
            Transform listTransform, int index, MainTransformationState mTState, int tIndex, bool isExtra)
        {
            // The clone is named after its row index, e.g. "TransformationListElement_2".
            GameObject newOptionElement = PrefabAPI.InstantiateClone(BaseAssets.TransformationElementUIGO, "TransformationListElement_" + index.ToString("n0"));
            float minYpos = -5.0f;
            float optionXoffset = 23.8f;
            float optionYheight = -10.0f;

            newOptionElement.transform.SetParent(listTransform);
            newOptionElement.transform.position = new Vector3(0, 0, 0);
            // Rows stack downward 10 units apart from y = -5 at x = 23.8, so row 2 sits at local
            // (23.8, -25).
            newOptionElement.transform.localPosition = new Vector3(optionXoffset, minYpos + index * optionYheight, 0);
            newOptionElement.transform.rotation = Quaternion.Euler(UIManager.GetHUDSkewVector3(EHUDSkew.LEFT));
            // SetParent keeps the world scale by default, so the local scale is reset to 1 to make
            // the row follow the scaled panel.
            newOptionElement.transform.localScale = new Vector3(1, 1, 1);

            // The title, unlock and Background children are looked up by name in the row prefab;
            // only the components found on them are null-checked.
            Text elementNameText = MainPlugin.FindTransformRecursive(newOptionElement.transform, "TransformationTitleText").GetComponent<Text>();
            if (elementNameText != null)
            {
                elementNameText.text = mTState.GetDisplayName();
                elementNameText.color = Color.white;
            }

            Text elementUnlockText = MainPlugin.FindTransformRecursive(newOptionElement.transform, "UnlockLevelText").GetComponent<Text>();
            if(elementUnlockText != null)
            {
                // Shows the total mastery levels needed to unlock this transformation, as a
                // grouped whole number.
                elementUnlockText.text = mTState.GetTotalMasteryLevelsToUnlock().ToString("n0");
            }

            Button mainButton = MainPlugin.FindTransformRecursive(newOptionElement.transform, "Background").GetComponent<Button>();
            if (mainButton != null) {
                // Each listener captures this call's tIndex: extra rows add that transformation,
                // main rows select it.
                if (isExtra) { mainButton.onClick.AddListener(() => { OnExtraTransformationButtonClicked(tIndex); }); }
                else { mainButton.onClick.AddListener(() => { OnTransformationElementClicked(tIndex); }); }
            }

            goArray.AddElement(newOptionElement);
            Vector2 originalListSize = listTransform.GetComponent<RectTransform>().sizeDelta;
            // The content height becomes 10 units per row while the width is kept, so three rows
            // make it 30 tall.
            listTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(originalListSize.x, goArray.GetCount() * Mathf.Abs(optionYheight));
        }
        private void HighlightSelectedTransformationElement()
        {
            for (int i = 0; i < m_transformationListElements.GetCount(); i++)
            {
                GameObject elementGO = m_transformationListElements.AccessElement(i);
                // Row i is treated as chosen position i + 1, so the first row is green when
                // m_selectedTransformationIndex is 1.
                int elementTI = i + 1;
                int chosenIndex = TransformationBank.GetChosenRuntimeTransformationIndex(elementTI);
                MainPlugin.GetMainPlugin().GetTrainingMenuUI().GetTransformationState(chosenIndex);
                bool isSelected = elementTI == MainPlugin.GetMainPlugin().GetTrainingMenuUI().m_selectedTransformationIndex;

                if (elementGO != null)
                {
                    Text elementNameText = MainPlugin.FindTransformRecursive(elementGO.transform, "TransformationTitleText").GetComponent<Text>();
                    if (elementNameText != null)
                    {
                        // Both the title and the background turn green for the selected row and
                        // white otherwise.
                        if (isSelected) { elementNameText.color = Color.green; }
                        else { elementNameText.color = Color.white; }
                    }

                    Image imageOfElement = MainPlugin.FindTransformRecursive(elementGO.transform, "Background").GetComponent<Image>();
                    if (imageOfElement != null)
                    {
                        if (isSelected) { imageOfElement.color = Color.green; }
                        else { imageOfElement.color = Color.white; }
                    }
                }
            }
        }
        private void OnTransformationElementClicked(int tIndex)
        {
            MainPlugin.DebugLog("OnTransformationElementClicked() tIndex = " + tIndex.ToString());
            // Clicking the already-selected row does nothing. Otherwise the selection is stored,
            // the character visual is updated and the highlights are recoloured.
            if (MainPlugin.GetMainPlugin().GetTrainingMenuUI().m_selectedTransformationIndex != tIndex)
            {
                MainPlugin.GetMainPlugin().GetTrainingMenuUI().m_selectedTransformationIndex = tIndex;
                MainPlugin.GetMainPlugin().GetTrainingMenuUI().DisplayTransformationVisualFromSelectedIndex();
                HighlightSelectedTransformationElement();
            }
        }
        private void RemoveAllTransformationElements()
        {
            for (int i = 0; i < m_transformationListElements.GetCount(); i++)
            {
                // Object.Destroy takes effect at the end of the frame, so the row GameObjects
                // linger briefly after the array is cleared.
                UnityEngine.Object.Destroy(m_transformationListElements.AccessElement(i));
            }
            m_transformationListElements.RemoveAllElements();
        }
        private void RemoveAllExtraTransformationElements()
        {
            for (int i = 0; i < m_extraTransformationListElements.GetCount(); i++)
            {
                UnityEngine.Object.Destroy(m_extraTransformationListElements.AccessElement(i));
            }
            m_extraTransformationListElements.RemoveAllElements();
        }
        private void OnExtraTransformationButtonClicked(int tIndex)
        {
            // Adding is allowed only while the count is below
            // MainPlugin.MAX_TRANSFORMATIONS_LIMIT; at the limit a pop-up is shown and nothing
            // changes.
            if (TransformationBank.GetChosenRuntimeMainTransformationIndexesCount(false, true) < MainPlugin.MAX_TRANSFORMATIONS_LIMIT)
            {
                TransformationBank.AddChosenRuntimeTransformationIndex(tIndex, ETransformationType.MAIN);
                MainPlugin.GetMainPlugin().GetTrainingMenuUI().DisplayTransformationVisualFromSelectedIndex();

                // Both lists are rebuilt from the updated bank after the add.
                RefreshExtraTransformationList();
                RefreshTransformationList();

                // The pop-up names the added transformation by looking up its state with the same
                // index.
                TransformationState cachedTStateOfNewOne = MainPlugin.GetMainPlugin().GetTrainingMenuUI().GetTransformationState(tIndex);
                MainPlugin.GetPopUpTextHandler().AddNewPopUpText("Added " + cachedTStateOfNewOne.GetDisplayName() + "!", false);
            }
            else
            {
                MainPlugin.GetPopUpTextHandler().AddNewPopUpText("Max Transformations Reached!", true);
            }
        }


        /// <summary>
        /// Holds the last display state seen by CheckIsCurrentlyDisplaying; it starts false, so the
        /// first visible draw builds the rows.
        /// </summary>
        private bool m_isCurrentlyDisplaying;

        //Runtime Main Selection Element
        private DynamicArray<GameObject> m_transformationListElements = new DynamicArray<GameObject>();
        private Transform m_transformationListContent;
        private GameObject m_mainTooltip;
        private Text m_mainTooltipText;
        private Image m_mainToolTipSkillImage;
        private Text m_mainToolTipTransformationNameText;
        private Text m_mainToolTipSkillText;
        private Text m_mainToolTipSkillNameText;
        private Button m_removeTransformationButton;

        //Extra Transformation Selection Element
        private DynamicArray<GameObject> m_extraTransformationListElements = new DynamicArray<GameObject>();
        private Transform m_extraTransformationListContent;
        private Button m_showExtraTransformationButton;
        private GameObject m_extraTransformationsList;
        /// <summary>
        /// True while the extra list replaces the tooltip; OnCharacterSelected resets it to false.
        /// </summary>
        private bool m_displayExtraTransformationList;
    }
}
