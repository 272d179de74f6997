/*
 * Gives a doppelganger character one automatic transformation, run on the server only. The
 * transformation fires once per instance, when health falls below half and the static interval
 * count is above zero. It copies the character's valid main transformations and drops the first
 * one that is Ultra Instinct. The rest are sorted by the mastery levels needed to unlock them, and
 * the interval count picks the entry. The static count is shared by all instances and changed only
 * through the two static methods.
 */
using RoR2;
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace NS_ZenbeVex
{
    public class DoppelgangerHandler : CharacterModComponent
    {
        private bool m_isDoppelganger = default;

        private static int s_intervalCount = default;
        private bool m_hasTransformed = default;

        public static void IncremenetDoppelgangerIntervalCount() { s_intervalCount++; }
        public static void ResetDoppelgangerIntervalCount() { s_intervalCount = 0; }

        /// <summary>
        /// `new` hides the base method, so a call made through a CharacterModComponent reference
        /// runs the base version, which asks the NetworkHandler instead.
        /// </summary>
        public new bool IsServerDoppelganger() { return m_isDoppelganger && NetworkServer.active; }

        public void SetIsDoppelganger(bool value) { m_isDoppelganger = value; }

        public override void Init()
        {
            if (m_isDoppelganger)
                MainPlugin.DebugLog("m_isDoppelganger Is TRUE");

            base.Init();
        }

        protected override void InternalUpdate()
        {
            if (!IsServerDoppelganger())
                return;

            // Example: when combinedHealthFraction falls from 0.6 to 0.45, the condition passes
            // once. The flag is set before the attempt, so it is never retried, even if no
            // TransformationHandler exists.
            if (m_hasTransformed == false && s_intervalCount > 0 && GetCharacterBody().healthComponent.combinedHealthFraction < 0.5f)
            {
                m_hasTransformed = true;
                AttemptTransformation();
            }
        }

        private void AttemptTransformation()
        {
            // Building a new List copies the indexes, so the removal below leaves the character's
            // stored list unchanged.
            var masterIndexList = new System.Collections.Generic.List<int>(CharacterModDataManager.GetCharacterNameData(GetCachedCharacterNameValue()).ValidMainTransformationsIndexes);

            for (int i = 0; i < masterIndexList.Count; i++)
            {
                var mainTransformationState = TransformationBank.GetLoadedTransformation(masterIndexList[i]) as MainTransformationState;

                if (mainTransformationState != null)
                {
                    if (mainTransformationState.IsUltraInstinct())
                    {
                        // Only the first Ultra Instinct entry is removed; the break ends the scan
                        // there.
                        masterIndexList.RemoveAt(i);
                        break;
                    }
                }
            }

            masterIndexList.Sort(CompareFunc);

            var transformationHandler = GetComponent<TransformationHandler>();

            if (transformationHandler != null)
            {
                // The count is 1-based. A count of 1 picks index 0, the entry with the fewest
                // mastery levels; a count of 5 with 3 entries clamps to index 2.
                var intervalIndex = Mathf.Clamp(s_intervalCount - 1, 0, masterIndexList.Count - 1);

                var transformation = GeneratedTransformations.GenerateTransformation(masterIndexList[intervalIndex]) as MainTransformationState;

                transformation.RuntimeValues.HasBeenUsed = true;

                transformationHandler.TransformInto(transformation, 0, true, true, false);
            }
        }

        private int CompareFunc(int a, int b)
        {
            var transformationStateA = TransformationBank.GetLoadedTransformation(a) as MainTransformationState;
            var transformationStateB = TransformationBank.GetLoadedTransformation(b) as MainTransformationState;

            if (transformationStateA != null && transformationStateB != null)
                return transformationStateA.GetTotalMasteryLevelsToUnlock().CompareTo(transformationStateB.GetTotalMasteryLevelsToUnlock());

            return 0;
        }
    }
}
