/*
 * Shows the duo-skill indicator's Main child only while the bound DuoSkillHandler allows
 * requesting or accepting a duo skill. Nothing is drawn until Init supplies that handler.
 */
using JetBrains.Annotations;
using RoR2;
using UnityEngine;

namespace NS_ZenbeVex
{
    public class UI_DuoSkill : UI_Element
    {
        public UI_DuoSkill(GameObject newUIGO)
        {
            m_uiGO = newUIGO;
            m_main = MainPlugin.FindTransformRecursive(m_uiGO.transform, "Main").gameObject;
        }
        public bool Init(DuoSkillHandler newParent)
        {
            m_parent = newParent;
            return InternalInit();
        }
        public override bool ValidateElement()
        {
            if(m_parent == null) { return false; }
            return true;
        }
        bool CanRequestDuoSkill()
        {
            // Requesting also needs at least one potential duo skill, not just permission to
            // attempt.
            return m_parent.CanAttemptDuoSkill() && m_parent.GetPotentialDuoSkills().Count > 0;
        }
        bool CanAcceptDuoSkill()
        {
            return m_parent.CanAcceptDuoSkill();
        }
        public override void DrawElement()
        {
            if (!ValidateElement()) { return; }
            // The Main child is hidden whenever neither condition holds.
            m_main.SetActive(CanRequestDuoSkill() || CanAcceptDuoSkill());
        }

        DuoSkillHandler m_parent;
        GameObject m_main;
    }
}
