/*
 * Base class for the mod's UI elements: subclasses set m_uiGO, supply ValidateElement and
 * DrawElement, and call InternalInit from their own Init. InternalInit stores the validation
 * result, which UIManager checks before drawing, and activates the GameObject. It also hooks up an
 * optional Tutorial child whose visibility follows the tutorial config.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace NS_ZenbeVex
{
    public abstract class UI_Element
    {
        public abstract void DrawElement();
        public abstract bool ValidateElement();
        public bool IsInit() { return m_isInit; }
        public GameObject GetUIGO() { return m_uiGO; }
        protected bool InternalInit(bool setActiveOnSuccessfulInit = true)
        {
            // The init flag is just the validation result, so an element with missing dependencies
            // stays uninitialized and the draw loops skip it.
            m_isInit = ValidateElement();
            if (m_isInit && setActiveOnSuccessfulInit) { m_uiGO.SetActive(true); }

            // The Tutorial child is optional and is looked up even when validation failed.
            Transform tutorialTransform = MainPlugin.FindTransformRecursive(m_uiGO.transform, "Tutorial");
            if(tutorialTransform != null)
            {
                m_tutorial = tutorialTransform.gameObject;
                RefreshTutorialUI();
            }

            return m_isInit;
        }
        public void RefreshTutorialUI()
        {
            if(m_tutorial != null) { m_tutorial.SetActive(MainPlugin.Config_EnableTutorial.Value); }
        }

        /// <summary>
        /// UIManager's find methods use this as their lookup key, so it equals the subclass name.
        /// </summary>
        public string GetNameID() { return this.GetType().Name; }

        public static void SetupTooltip(GameObject uiElement, Action onEnterFunc, Action onExitFunc)
        {
            if (uiElement != null)
            {
                MainPlugin.DebugLog("SetupTooltip(); uiElement = " + uiElement.name);
                EventTrigger newEventTrigger = uiElement.AddComponent<EventTrigger>();
                if (newEventTrigger != null)
                {
                    MainPlugin.DebugLog("SetupTooltip(); newEventTrigger Created!");
                    EventTrigger.Entry pointerEnterEntry = new EventTrigger.Entry();
                    pointerEnterEntry.eventID = EventTriggerType.PointerEnter;
                    // The callbacks ignore the event data and simply invoke the given actions when
                    // the pointer enters or leaves.
                    pointerEnterEntry.callback.AddListener((eventData) => { onEnterFunc(); });

                    EventTrigger.Entry pointerExitEntry = new EventTrigger.Entry();
                    pointerExitEntry.eventID = EventTriggerType.PointerExit;
                    pointerExitEntry.callback.AddListener((eventData) => { onExitFunc(); });

                    newEventTrigger.triggers.Add(pointerEnterEntry);
                    newEventTrigger.triggers.Add(pointerExitEntry);
                }
            }
        }

        private Boolean m_isInit;
        protected GameObject m_uiGO;
        private GameObject m_tutorial;
    }
}
