// Stand-in for uGUI's event system types (UnityEngine.EventSystems): UIBehaviour, the base of uGUI's
// components, and EventTrigger, which keeps the list of entries (event type and callback) that code adds.
// Nothing raises them: the mod's only code that adds entries (UI_Element.SetupTooltip) has no caller.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public partial class BaseEventData
    {
    }

    public partial class EventTrigger : global::UnityEngine.MonoBehaviour
    {
        [SerializeField] private List<Entry> m_Delegates;
        public List<EventTrigger.Entry> triggers
        {
            get => m_Delegates ?? (m_Delegates = new List<Entry>());
            set => m_Delegates = value;
        }

        [Serializable]
        public partial class Entry
        {
            public Entry() { }
            public EventTrigger.TriggerEvent callback = new TriggerEvent();
            public EventTriggerType eventID;
        }
        public partial class TriggerEvent : global::UnityEngine.Events.UnityEvent<UnityEngine.EventSystems.BaseEventData>
        {
        }
    }

    /// <summary>
    /// Unity's other trigger types, from PointerDown (2) on, are not declared here.
    /// </summary>
    public enum EventTriggerType : int { PointerEnter = 0, PointerExit = 1 }

    public abstract partial class UIBehaviour : global::UnityEngine.MonoBehaviour
    {
    }
}
