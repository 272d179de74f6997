/*
 * Holds a list of named field adjustments and applies each to a transformation as value times
 * multiplier plus addend. Init must run before AddElement, since the list starts null. Copies of
 * the struct share the same list.
 */
using System.Collections.Generic;
using R2API.Utils;
using UnityEngine;

namespace NS_ZenbeVex
{

    public struct TModifier
    {
        private List<TModifierElement> m_TMElements;

        public void Init()
        {
            m_TMElements = new List<TModifierElement>();
        }

        public void AddElement(string _VarName, float _ValAdd, float _ValMult = 1.0f)
        {
            TModifierElement tMEle;
            tMEle.VarName = _VarName;
            tMEle.ValAdd = _ValAdd;
            tMEle.ValMult = _ValMult;
            m_TMElements.Add(tMEle);
        }

        public void Apply(TransformationState tState)
        {
            // Only non-base MAIN forms are changed; a modifier whose list was never created leaves
            // every state untouched.
            if (!tState.IsBaseForm() && tState.GetTransformationType() == ETransformationType.MAIN && m_TMElements != null)
            {
                foreach (var tEle in m_TMElements)
                {
                    if (tEle.VarName == "m_totalMasteryLevelsToUnlock")
                    {
                        // The mastery-level field is an int, so it is rounded after multiplying
                        // and the addend is rounded too: 10 × 1.5 = 15, plus 2.4 rounded to 2,
                        // gives 17.
                        float valToSet = tState.GetFieldValue<int>(tEle.VarName);
                        valToSet *= tEle.ValMult;
                        tState.SetFieldValue(tEle.VarName, Mathf.RoundToInt(valToSet));
                        tState.SetFieldValue(tEle.VarName, tState.GetFieldValue<int>(tEle.VarName) + Mathf.RoundToInt(tEle.ValAdd));
                    }
                    else
                    {
                        tState.SetFieldValue(tEle.VarName, tState.GetFieldValue<float>(tEle.VarName) * tEle.ValMult);
                        tState.SetFieldValue(tEle.VarName, tState.GetFieldValue<float>(tEle.VarName) + tEle.ValAdd);
                    }
                }
            }
        }
    }

}
