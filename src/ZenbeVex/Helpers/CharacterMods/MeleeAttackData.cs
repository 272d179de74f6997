/*
 * Describes one melee attack: the animation state and layer, the swing sound, a voice index,
 * whether the FX is flipped, and extra time before a combo. It also holds one hit time per hit,
 * since the list length is the hit count. The constructor creates the list with its first hit
 * time, and AddAnimTimeUntilHit appends more.
 */
using System.Collections.Generic;

namespace NS_ZenbeVex
{
    public struct MeleeAttackData
    {
        public string AnimStateName;
        public string AnimName;
        public uint SwingSoundID;
        public int SwingVoiceSoundIdx;
        public List<float> AnimTimesUntilHit; // Num hits = Size of this list
        public int AnimLayer;
        public bool FlippedFX;
        public float ExtraAnimTimeUntilCombo;

        public MeleeAttackData(string NewAnimStateName, string NewAnimName, int NewAnimLayer, uint NewSwingSoundID, int NewSwingVoiceSoundIdx, float NewAnimTimeUntilHit, float newExtraAnimTimeUntilCombo, bool newFlippedFX)
        {
            AnimStateName = NewAnimStateName;
            AnimName = NewAnimName;
            AnimLayer = NewAnimLayer;
            SwingSoundID = NewSwingSoundID;
            SwingVoiceSoundIdx = NewSwingVoiceSoundIdx;

            AnimTimesUntilHit = new List<float>();

            FlippedFX = newFlippedFX;

            ExtraAnimTimeUntilCombo = newExtraAnimTimeUntilCombo;

            AddAnimTimeUntilHit(NewAnimTimeUntilHit);
        }

        /// <summary>
        /// The list is a reference inside a struct, so copies of one instance share it and a hit
        /// added through any copy shows in all of them. On default(MeleeAttackData) the list is
        /// null, so this call throws.
        /// </summary>
        public void AddAnimTimeUntilHit(float timeVal)
        {
            AnimTimesUntilHit.Add(timeVal);
        }
    }
}
