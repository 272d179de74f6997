/*
 * Static registry of transformations kept in three layers: the full loaded array built by
 * InitBank, a list of chosen indexes into that array, and a list of runtime instances rebuilt at
 * each run start. The runtime instances come from a freshly generated, character-modified set
 * picked by the chosen indexes. InitBank must run before any lookup into the loaded array. The
 * chosen list is cleared and refilled through the setup delegate and keeps main forms at its front
 * in mastery order. It then drives SetupRuntimeTransformations, which also lifts the Ultra
 * Instinct entry above the form just before it.
 */
using BepInEx;
using BepInEx.Configuration;
using R2API.Utils;
using RoR2;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace NS_ZenbeVex
{
    public static class TransformationBank
    {
        /// <summary>
        /// Subscribers run after the chosen list is cleared, so whatever they add becomes the whole
        /// chosen set for that character.
        /// </summary>
        public delegate void SetupDefaultRuntimeTransformationIndexes_DelegateDeclaration(string characterName);
        public static SetupDefaultRuntimeTransformationIndexes_DelegateDeclaration SetupDefaultRuntimeTransformationIndexes_Delegate;


        private static List<int> m_chosenRuntimeTransformationIndexes = new List<int>();
        private static List<TransformationState> m_runtimeTransformations = new List<TransformationState>();
        private static TransformationState[] AllLoadedTransformations;

        #region Chosen Transformations Indexes
        public static void AddChosenRuntimeTransformationIndex_Unsorted(int newIndex)
        {
            m_chosenRuntimeTransformationIndexes.Add(newIndex);
        }
        /// <summary>
        /// Non-MAIN types are ignored here. For MAIN, every chosen main entry plus the new one is
        /// re-sorted and moved to the front, and other entries keep their relative order behind
        /// them. An index that is already chosen is added a second time.
        /// </summary>
        public static void AddChosenRuntimeTransformationIndex(int newIndex, ETransformationType tType)
        {
            if (tType == ETransformationType.MAIN)
            {
                List<int> newMainTransformationIndices = new List<int>();
                foreach (var idx in m_chosenRuntimeTransformationIndexes)
                {
                    TransformationState tState = AllLoadedTransformations[idx];
                    if (tState.GetTransformationType() == ETransformationType.MAIN && tState is MainTransformationState)
                    {
                        newMainTransformationIndices.Add(idx);
                    }
                }
                newMainTransformationIndices.Add(newIndex);
                newMainTransformationIndices.Sort(SortByPLR);
                // Walks backwards so that RemoveAt does not shift entries that have not been
                // visited yet.
                for (int i = m_chosenRuntimeTransformationIndexes.Count - 1; i >= 0; i--)
                {
                    int idx = m_chosenRuntimeTransformationIndexes[i];
                    TransformationState tState = AllLoadedTransformations[idx];
                    if (tState.GetTransformationType() == ETransformationType.MAIN && tState is MainTransformationState)
                    {
                        m_chosenRuntimeTransformationIndexes.RemoveAt(i);
                    }
                }
                m_chosenRuntimeTransformationIndexes.InsertRange(0, newMainTransformationIndices);
            }
        }

        /// <summary>
        /// Orders main forms by mastery levels to unlock, ascending, with any Ultra Instinct form
        /// after every other; two Ultra Instinct forms compare equal. Example: 20 vs 35 gives a
        /// negative result, so the 20-level form comes first.
        /// </summary>
        private static int SortByPLR(int tIndex1, int tIndex2)
        {
            MainTransformationState tState1 = AllLoadedTransformations[tIndex1] as MainTransformationState;
            MainTransformationState tState2 = AllLoadedTransformations[tIndex2] as MainTransformationState;
            if (!tState1.IsUltraInstinct() && !tState2.IsUltraInstinct())
            {
                return tState1.GetTotalMasteryLevelsToUnlock().CompareTo(tState2.GetTotalMasteryLevelsToUnlock());
            }
            else
            {
                if (tState1.IsUltraInstinct())
                {
                    return tState2.IsUltraInstinct() ? 0 : 1;
                }
                else
                {
                    return -1;
                }
            }
        }
        /// <summary>
        /// idx is a position in the chosen list; an out-of-range value logs and returns -1 instead
        /// of throwing.
        /// </summary>
        public static int GetChosenRuntimeTransformationIndex(int idx)
        {
            if (idx >= 0 && idx < m_chosenRuntimeTransformationIndexes.Count)
            {
                return m_chosenRuntimeTransformationIndexes[idx];
            }
            MainPlugin.DebugLog("GetChosenRuntimeTransformationIndex(); Failed To Get Transformation Index | Index: " + idx.ToString());
            return -1;
        }
        public static int GetChosenRuntimeTransformationIndexesCount()
        {
            return m_chosenRuntimeTransformationIndexes.Count;
        }
        /// <summary>
        /// Counts chosen main forms, dropping base forms and Ultra Instinct unless asked. Example:
        /// a chosen base form, two ordinary mains and Ultra Instinct give 2 for (false), 3 for
        /// (true) and 4 for (true, true). Entries that are not MainTransformationState are not
        /// counted.
        /// </summary>
        public static int GetChosenRuntimeMainTransformationIndexesCount(bool includeBaseForm, bool includeUltraInstinct = false)
        {
            int result = 0;
            foreach (var tIdx in m_chosenRuntimeTransformationIndexes)
            {
                TransformationState tState = GetLoadedTransformation(tIdx);
                if (tState != null)
                {
                    if (tState.IsBaseForm() == false || (tState.IsBaseForm() && includeBaseForm))
                    {
                        if (tState.GetTransformationType() == ETransformationType.MAIN)
                        {
                            MainTransformationState mainState = GetLoadedTransformation(tIdx) as MainTransformationState;
                            if (mainState != null)
                            {
                                if (mainState.IsUltraInstinct() == false || (mainState.IsUltraInstinct() && includeUltraInstinct))
                                {
                                    result++;
                                }
                            }

                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Returns the array positions, ascending, of every non-null, non-base MAIN entry.
        /// </summary>
        public static List<int> GetAllLoadedMainTransformationIndexes()
        {
            List<int> result = new List<int>();
            for (int i = 0; i < AllLoadedTransformations.Length; i++)
            {
                TransformationState tState = AllLoadedTransformations[i];
                if (tState != null && tState.IsBaseForm() == false)
                {
                    if (tState.GetTransformationType() == ETransformationType.MAIN)
                    {
                        result.Add(i);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Main forms still available to pick: all loaded non-base mains, minus those already
        /// chosen, then narrowed to the indexes the character's data lists as valid. Example:
        /// loaded mains {3,4,5}, chosen {4} and valid {3,4} leave {3}.
        /// </summary>
        public static List<int> GetLeftoverMainTransformationIndexes(string characterName)
        {
            List<int> result = GetAllLoadedMainTransformationIndexes();
            CharacterModData cmd = CharacterModDataManager.GetCharacterNameData(characterName);
            for (int i = 0; i < m_chosenRuntimeTransformationIndexes.Count; i++)
            {
                int tIdx = m_chosenRuntimeTransformationIndexes[i];
                TransformationState tState = AllLoadedTransformations[tIdx];
                if (tState != null && tState.IsBaseForm() == false)
                {
                    if (tState.GetTransformationType() == ETransformationType.MAIN)
                    {
                        result.Remove(tIdx);
                    }
                }
            }
            result.RemoveAll(idxVal => !cmd.ValidMainTransformationsIndexes.Contains(idxVal));
            return result;
        }
        public static TransformationState GetLoadedTransformation(int stateIdx)
        {
            // Requires InitBank to have run, since a null array fails on Length. Out-of-range
            // indexes log and yield null.
            if (AllLoadedTransformations.Length > 0 && stateIdx >= 0 && stateIdx < AllLoadedTransformations.Length)
            {
                return AllLoadedTransformations[stateIdx];
            }

            MainPlugin.DebugLog("GetLoadedTransformation(); Failed To Get Transformation | Index: " + stateIdx.ToString());
            return null;
        }
        /// <summary>
        /// idx is a position in the chosen list, not a loaded-array index; List.RemoveAt throws on
        /// an out-of-range value.
        /// </summary>
        public static void RemoveChosenRuntimeTransformationIndex(int idx)
        {
            m_chosenRuntimeTransformationIndexes.RemoveAt(idx);
        }
        #endregion

        #region Loaded Bank Functions
        /// <summary>
        /// Returns the first exact name match or null, without logging, unlike the index lookup
        /// below.
        /// </summary>
        public static TransformationState FindLoadedTransformation(string transformationName)
        {
            TransformationState result = null;
            for (int i = 0; i < AllLoadedTransformations.Length; i++)
            {
                if (AllLoadedTransformations[i].GetName() == transformationName)
                {
                    result = AllLoadedTransformations[i];
                    break;
                }
            }
            return result;
        }
        public static int FindLoadedTransformationIndex(string transformationName)
        {
            for (int i = 0; i < AllLoadedTransformations.Length; i++)
            {
                if (AllLoadedTransformations[i].GetName() == transformationName)
                {
                    return i;
                }
            }
            MainPlugin.DebugLog("FindLoadedTransformationIndex(); Failed To Find Transformation | name: " + transformationName);
            return -1;
        }
        /// <summary>
        /// Searches the runtime list. The result is a runtime position, valid only until the list
        /// is rebuilt or an entry is removed.
        /// </summary>
        public static int FindRuntimeTransformationIndex(string transformationName)
        {
            for (int i = 0; i < m_runtimeTransformations.Count; i++)
            {
                if (m_runtimeTransformations[i].GetName() == transformationName)
                {
                    return i;
                }
            }
            MainPlugin.DebugLog("FindRuntimeTransformationIndex(); Failed To Find Transformation | name: " + transformationName);
            return -1;
        }
        #endregion

        #region RunTransformations
        /// <summary>
        /// Must run before any call that reads AllLoadedTransformations. These entries carry no
        /// character modifiers and serve sorting, counting and name lookup.
        /// </summary>
        public static void InitBank()
        {
            MainPlugin.DebugLog("TransformationBank::InitBank()");
            AllLoadedTransformations = GeneratedTransformations.GenerateAllTransformations();
        }
        public static void SetupDefaultRuntimeTransformationIndexes(string characterName)
        {
            MainPlugin.DebugLog("SetupDefaultRuntimeTransformationIndexes()");
            // Cleared before invoking so subscribers build the chosen set from empty; with no
            // subscriber the set stays empty.
            m_chosenRuntimeTransformationIndexes.Clear();
            SetupDefaultRuntimeTransformationIndexes_Delegate?.Invoke(characterName);
        }
        public static void SetupRuntimeUltraInstinctValues()
        {
            // Relies on the sort that puts Ultra Instinct after other main forms, so the runtime
            // entry just before it is normally the highest ordinary main form. If Ultra Instinct
            // sits at position 0, index -1 yields null and nothing changes. The same happens if
            // either entry is not a MainTransformationState.
            int ultraInstinctIdx = FindRuntimeTransformationIndex("Ultra Instinct");
            MainTransformationState ultraInstinctState = GetRuntimeTransformationState(ultraInstinctIdx) as MainTransformationState;
            MainTransformationState precedingState = GetRuntimeTransformationState(ultraInstinctIdx - 1) as MainTransformationState;
            if (ultraInstinctState != null && precedingState != null)
            {
                // Each stat becomes the larger of Ultra Instinct's own value and the preceding
                // form's value plus a fixed step, so these values can only rise here.
                ultraInstinctState.SetFieldValue("m_damagePercentBonus", Mathf.Max(ultraInstinctState.GetDamagePercentBonus(), precedingState.GetDamagePercentBonus() + KingUtil.PercentToMult(25)));
                ultraInstinctState.SetFieldValue("m_armorPercentBonus", Mathf.Max(ultraInstinctState.GetArmorPercentBonus(), precedingState.GetArmorPercentBonus() + KingUtil.PercentToMult(100)));
                ultraInstinctState.SetFieldValue("m_healthRegenPercentBonus", Mathf.Max(ultraInstinctState.GetHealthRegenPercentBonus(), precedingState.GetHealthRegenPercentBonus() + KingUtil.PercentToMult(10)));
                ultraInstinctState.SetFieldValue("m_chargeMultMod", Mathf.Max(ultraInstinctState.GetChargeMultMod(), precedingState.GetChargeMultMod() + KingUtil.PercentToMult(100)));
                // Example: the preceding form needs 30 mastery levels and Ultra Instinct 25, so
                // Ultra Instinct is raised to 40. Had it needed 45, it would stay at 45.
                ultraInstinctState.SetFieldValue("m_totalMasteryLevelsToUnlock", Mathf.Max(ultraInstinctState.GetFieldValue<int>("m_totalMasteryLevelsToUnlock"), precedingState.GetFieldValue<int>("m_totalMasteryLevelsToUnlock") + 10));
            }
        }
        public static void OnRunStartGlobal_Event(Run obj)
        {
            SetupRuntimeTransformations();
            MainPlugin.ResetStaticCharacterValues();
        }
        private static void SetupRuntimeTransformations()
        {
            MainPlugin.DebugLog("SetupRuntimeTransformations()");

            // Only the display at slot 0 supplies the modifier. With no display, the method
            // returns before clearing, so the previous runtime list remains.
            GameObject survivorDisplay = MainPlugin.GetDisplayInstance(0);

            if (survivorDisplay == null)
            {
                return;
            }

            m_runtimeTransformations.Clear();
            // A missing CharacterTransformationData component gives null, in which case the
            // unmodified generated set is used.
            TransformationState[] modifiedTransformations = GenerateModifiedTransformations(survivorDisplay.GetComponent<CharacterTransformationData>());
            for (int i = 0; i < m_chosenRuntimeTransformationIndexes.Count; i++)
            {
                int transformationIdx = m_chosenRuntimeTransformationIndexes[i];
                // Chosen indexes refer to AllLoadedTransformations but are applied to this fresh
                // array, so both have to come from GeneratedTransformations in the same order.
                TransformationState newTransformationState = modifiedTransformations[transformationIdx];
                // Null entries are skipped, which shifts later runtime positions relative to
                // chosen positions.
                if (newTransformationState != null)
                {
                    MainPlugin.DebugLog("SetupRuntimeTransformations(); adding newTransformationState: " + newTransformationState.GetName() + ", idx: " + transformationIdx.ToString());
                    m_runtimeTransformations.Add(newTransformationState);
                }
            }

            // The Ultra Instinct adjustment runs last, once every chosen form, including the one
            // before it, is in the list.
            if (FindRuntimeTransformationIndex("Ultra Instinct") != -1)
            {
                SetupRuntimeUltraInstinctValues();
            }
        }

        public static void RemoveRuntimeTransformation(int idx)
        {
            // The name is read before RemoveAt, since the entry is gone afterwards; an
            // out-of-range idx throws here.
            MainPlugin.DebugLog("RemoveRuntimeTransformation(); removing runtime transformation: " + m_runtimeTransformations[idx].GetName() + ", idx: " + idx.ToString());
            m_runtimeTransformations.RemoveAt(idx);
        }
        /// <summary>
        /// Returns null when out of range rather than throwing, which
        /// SetupRuntimeUltraInstinctValues uses for its idx - 1 lookup.
        /// </summary>
        public static TransformationState GetRuntimeTransformationState(int transformationIdx)
        {
            if (transformationIdx >= 0 && transformationIdx < m_runtimeTransformations.Count)
            {
                return m_runtimeTransformations[transformationIdx];
            }
            return null;
        }
        public static int GetRuntimeKaiokenNoneTransformationIdx()
        {
            for (int i = 0; i < m_runtimeTransformations.Count; i++)
            {
                if (GetRuntimeTransformationState(i) is TKaiokenNone)
                {
                    return i;
                }
            }
            return -1;
        }
        public static int GetRuntimeTransformationsCount()
        {
            return m_runtimeTransformations.Count;
        }
        #endregion

        /// <summary>
        /// Calls GenerateAllTransformations again and passes each entry through the character's
        /// modifier. TModifier.Apply itself skips base forms and non-MAIN forms, so only the other
        /// entries change.
        /// </summary>
        public static TransformationState[] GenerateModifiedTransformations(CharacterTransformationData characterTransformationSkillBank)
        {
            MainPlugin.DebugLog("GenerateModifiedTransformations() Called!");

            TransformationState[] generatedTransformations = GeneratedTransformations.GenerateAllTransformations();
            if (generatedTransformations != null)
            {
                if (characterTransformationSkillBank != null)
                {
                    TModifier transformationModifier = characterTransformationSkillBank.GetTransformationModifier();
                    for (int i = 0; i < generatedTransformations.Length; i++)
                    {
                        transformationModifier.Apply(generatedTransformations[i]);
                    }
                }
            }

            return generatedTransformations;
        }
    }
}
