// Stand-in for RoR2's SkillCatalog: the skill defs and skill families added through R2API, indexed in
// the order they were added; a skill def is found by its skillName.
using System.Collections.Generic;
using RoR2.ContentManagement;
using StandIn;

namespace RoR2.Skills
{
    public static partial class SkillCatalog
    {
        private static readonly List<SkillDef> s_skillDefs = new List<SkillDef>();
        private static readonly List<SkillFamily> s_skillFamilies = new List<SkillFamily>();
        static SkillCatalog() { Engine.OnReset += () => { s_skillDefs.Clear(); s_skillFamilies.Clear(); }; }


        internal static bool AddSkillDef(SkillDef skillDef)
        {
            if (s_skillDefs.Contains(skillDef)) return false;
            s_skillDefs.Add(skillDef);
            return true;
        }

        internal static bool AddSkillFamily(SkillFamily skillFamily)
        {
            if (s_skillFamilies.Contains(skillFamily)) return false;
            s_skillFamilies.Add(skillFamily);
            return true;
        }

        // The index of the skill def with that skillName, -1 if there is none
        public static int FindSkillIndexByName(string skillName)
        {
            ContentManager.EnsureGameContent();
            return s_skillDefs.FindIndex(d => d && d.skillName == skillName);
        }

        public static SkillDef GetSkillDef(int skillDefIndex)
        {
            ContentManager.EnsureGameContent();
            return skillDefIndex >= 0 && skillDefIndex < s_skillDefs.Count ? s_skillDefs[skillDefIndex] : null;
        }
    }
}
