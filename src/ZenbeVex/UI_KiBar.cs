/*
 * Draws the Ki bar from a KiHandler and the TransformationHandler on the same object. It shows
 * current and max Ki as whole numbers, bonus Ki from skill stocks, a clamped main fill plus an
 * overflow fill, and net Ki per second after the main transformation's drain. The constructor
 * finds the child Image and Text components by name; Init then binds the handlers and activates
 * the bar.
 */
using JetBrains.Annotations;
using RoR2;
using UnityEngine;
using UnityEngine.UI;

namespace NS_ZenbeVex
{
    public class UI_KiBar : UI_Element
    {
        public UI_KiBar(GameObject newUIGO)
        {
            m_uiGO = newUIGO;
            m_bar = MainPlugin.FindTransformRecursive(m_uiGO.transform, "KiBar").GetComponent<Image>();
            m_barOverflow = MainPlugin.FindTransformRecursive(m_uiGO.transform, "KiBar_Overflow").GetComponent<Image>();
            m_barText = MainPlugin.FindTransformRecursive(m_uiGO.transform, "KiText").GetComponent<Text>();
            m_barBonusText = MainPlugin.FindTransformRecursive(m_uiGO.transform, "BonusKiText").GetComponent<Text>();
            m_barKiRegenText = MainPlugin.FindTransformRecursive(m_uiGO.transform, "KiRegenText").GetComponent<Text>();
            // The texts start empty and are filled in on the first draw.
            m_barText.text = "";
            m_barBonusText.text = "";
        }
        public bool Init(KiHandler newKiHandler)
        {
            m_parent = newKiHandler;
            // The TransformationHandler is fetched from the same object as the KiHandler; if it is
            // absent, validation fails and the bar never draws.
            m_transformationHandler = m_parent.GetComponent<TransformationHandler>();
            return InternalInit();
        }
        public override bool ValidateElement()
        {
            if(m_parent == null || m_transformationHandler == null) { return false; }
            return true;
        }
        public override void DrawElement()
        {
            if (!ValidateElement()) { return; }

            // Casting to int truncates, so 47.9 of 100 shows "47 / 100".
            string barTextStringVisual = ((int)m_parent.GetCurrentKi()).ToString() + " / " + ((int)m_parent.GetMaxKi()).ToString();
            m_barText.text = barTextStringVisual;

            string barBonusTextString = "";
            float bonusKiFromSkillStocks = RoRItemIntegration.GetBonusKiFromSkillStocks(m_parent);
            // Bonus text appears only for a positive bonus, e.g. 12.4 shows "+12"; otherwise it is
            // cleared.
            if (bonusKiFromSkillStocks > 0.0f) { barBonusTextString += "+" + bonusKiFromSkillStocks.ToString("n0"); }
            m_barBonusText.text = barBonusTextString;

            m_bar.color = m_parent.GetKiBarColour();
            // The main fill is clamped to 0..1, while the overflow fill below takes the overflow
            // ratio as it is.
            m_bar.fillAmount = Mathf.Clamp01(m_parent.GetCurrentKiRatio());

            m_barOverflow.color = m_parent.GetKiBarOverflowColour();
            m_barOverflow.fillAmount = m_parent.GetCurrentKiRatioOverflow();

            // With no main transformation active, the drain stays zero.
            float drainValue = 0.0f;
            TransformationState currentState = m_transformationHandler.GetCurrentTransformationState(ETransformationType.MAIN);
            if (currentState != null)
            {
                drainValue = currentState.GetKiDrainWithMastery();
            }

            float trueRegenValue = m_parent.GetTotalKiRegenPerSec() - drainValue;
            // Net regen is total regen minus drain: regen 5 with drain 7.5 shows "-2.5/s", regen 3
            // with no drain shows "+3.0/s", and exactly zero shows "0.0/s" with no sign.
            m_barKiRegenText.text = (trueRegenValue > 0 ? "+" : "") + trueRegenValue.ToString("n1") + "/s";
        }

        private KiHandler m_parent;
        //Visual-Only Functionality
        private Image m_bar;
        private Image m_barOverflow;
        private Text m_barText;
        private Text m_barBonusText;
        private Text m_barKiRegenText;
        private TransformationHandler m_transformationHandler; //Cache reference to the KiHandlers TransformationHandler for speed
    }
}
