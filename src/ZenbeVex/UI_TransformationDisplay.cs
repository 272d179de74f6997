using UnityEngine;

namespace NS_ZenbeVex
{
    public class UI_TransformationDisplay : UI_Element
    {
        public UI_TransformationDisplay(GameObject newUIGO) { m_uiGO = newUIGO; }
        public bool Init(TransformationHandler parent, PowerLevelHandler powerLevelHandler, string uniqueSkillFamilyName) { return InternalInit(); }
        public override bool ValidateElement() { return false; }
        public override void DrawElement() { }
        public void StartLevelUpFX() { }
        public static string CreateTransformationInfoText(MainTransformationState mainTransformationState, TransformationHandler transformationHandler, bool isMenu) { return ""; }
    }
}
