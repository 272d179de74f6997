/*
 * Shows a zenkai handler's progress on a UI object. The constructor finds the fill image and count
 * text by name under the given GameObject, and Init attaches the handler. Until a handler is
 * attached, DrawElement does nothing. After that, each call sets the fill from the ratio to the
 * next zenkai and writes "Zenkai x" followed by the boost count.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NS_ZenbeVex
{
    public class UI_Zenkai : UI_Element
    {
        public UI_Zenkai(GameObject newUIGO)
        {
            m_uiGO = newUIGO;
            m_fill = MainPlugin.FindTransformRecursive(m_uiGO.transform, "ZenkaiFill").GetComponent<Image>();
            m_countText = MainPlugin.FindTransformRecursive(m_uiGO.transform, "ZenkaiCountText").GetComponent<Text>();
            // The count stays blank until the first draw with a handler attached.
            m_countText.text = "";
        }
        public bool Init(ZenkaiHandler newParent)
        {
            m_parent = newParent;
            return InternalInit();
        }
        public override bool ValidateElement()
        {
            if (m_parent == null) { return false; }
            return true;
        }
        public override void DrawElement()
        {
            if (!ValidateElement()) { return; }

            m_fill.fillAmount = m_parent.GetRatioToNextZenkai();
            m_countText.text = "Zenkai x" + m_parent.GetZenkaiBoostCounter().ToString();
        }

        private ZenkaiHandler m_parent;
        //Visual-Only Functionality
        private Image m_fill;
        private Text m_countText;
    }
}
