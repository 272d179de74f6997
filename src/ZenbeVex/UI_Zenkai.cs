using UnityEngine;

namespace NS_ZenbeVex
{
    public class UI_Zenkai : UI_Element
    {
        public UI_Zenkai(GameObject newUIGO) { m_uiGO = newUIGO; }
        public bool Init(ZenkaiHandler newParent) { return InternalInit(); }
        public override bool ValidateElement() { return false; }
        public override void DrawElement() { }
    }
}
