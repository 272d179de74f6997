using System.Collections.Generic;

namespace NS_ZenbeVex
{
    public class DuoSkillHandler : CharacterModComponent
    {
        public bool m_duoSkillAccepted = false;
        public static void OnStageStarted_Hook() { }
        public bool CanAttemptDuoSkill() { return false; }
        public void AttemptDuoSkill() { }
        public bool CanAcceptDuoSkill() { return false; }
        public List<DuoSkillRegistration> GetPotentialDuoSkills() { return new List<DuoSkillRegistration>(); }
        public void ActivateDuoSkill(bool isLeader, DuoSkillHandler other) { }
        public void SetCanUseDuoSkillForStage(bool value, bool sendOverNetwork) { }
        public void SetDeferredDuoSkill(string duoSkillName) { }
    }
}
