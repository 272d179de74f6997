// SKELETON: declarations only, to be given their behaviour
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Events;
using UnityEngine.AddressableAssets;
using RoR2;
using RoR2.Skills;
using RoR2.Navigation;
using RoR2.UI;
using RoR2.CharacterAI;
using EntityStates;
using BepInEx.Configuration;
using KinematicCharacterController;
using Rewired;
using Mono.Cecil.Cil;
using Object = UnityEngine.Object;

namespace UnityEngine.EventSystems
{
    public partial class BaseEventData
    {
    }
    public partial class EventTrigger : global::UnityEngine.MonoBehaviour
    {
        public List<EventTrigger.Entry> triggers { get => default; set { } }
        public partial class Entry
        {
            public Entry() { }
            public EventTrigger.TriggerEvent callback;
            public EventTriggerType eventID;
        }
        public partial class TriggerEvent : global::UnityEngine.Events.UnityEvent<UnityEngine.EventSystems.BaseEventData>
        {
        }
    }
    public enum EventTriggerType : int { PointerEnter = 0, PointerExit = 1 }
    public abstract partial class UIBehaviour : global::UnityEngine.MonoBehaviour
    {
    }
}
