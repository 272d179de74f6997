// Stand-in for RoR2's user profile and loadout (RoR2.UserProfile, RoR2.Loadout): the player's chosen
// skin and skill variants per body, as the character select's loadout panel sets them. A change made
// through the panel raises the profile's loadout-changed event, which the character select listens to.
// Nothing is saved to disk.
using System;
using System.Collections.Generic;
using StandIn;

namespace RoR2
{
    public partial class Loadout
    {
        public Loadout.BodyLoadoutManager bodyLoadoutManager = new BodyLoadoutManager();

        public partial class BodyLoadoutManager
        {
            private readonly Dictionary<BodyIndex, uint> m_skins = new Dictionary<BodyIndex, uint>();
            private readonly Dictionary<(BodyIndex, int), uint> m_skillVariants = new Dictionary<(BodyIndex, int), uint>();

            // A body whose skin was never chosen wears its first (default) skin
            public uint GetSkinIndex(BodyIndex bodyIndex) => m_skins.TryGetValue(bodyIndex, out uint skin) ? skin : 0u;
            internal void SetSkinIndex(BodyIndex bodyIndex, uint skinIndex) => m_skins[bodyIndex] = skinIndex;

            // The variant chosen for the body's skill slot (its index among the body's GenericSkills)
            internal uint GetSkillVariant(BodyIndex bodyIndex, int skillSlotIndex, uint defaultVariant) =>
                m_skillVariants.TryGetValue((bodyIndex, skillSlotIndex), out uint variant) ? variant : defaultVariant;
            internal void SetSkillVariant(BodyIndex bodyIndex, int skillSlotIndex, uint variant) => m_skillVariants[(bodyIndex, skillSlotIndex)] = variant;
        }
    }

    public partial class UserProfile
    {
        public Loadout loadout = new Loadout();

        internal static event Action<UserProfile> onLoadoutChangedGlobal;

        static UserProfile()
        {
            Engine.OnReset += () => onLoadoutChangedGlobal = null;
        }

        internal void OnLoadoutChanged() => onLoadoutChangedGlobal?.Invoke(this);
    }
}
