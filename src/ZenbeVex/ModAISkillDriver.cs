/*
 * Adds lower and upper bounds on a user Ki fraction to the AI skill driver.
 */
using RoR2;
using RoR2.CharacterAI;

namespace NS_ZenbeVex {
    public class ModAISkillDriver : AISkillDriver {
        public float minUserKiFraction;
        public float maxUserKiFraction = float.PositiveInfinity;
        public ModAISkillDriver() : base() {}
    }
}
