// GENERATED SKELETON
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
    public class BaseEventData
    {
    }
    public class EventTrigger : global::UnityEngine.MonoBehaviour
    {
        public List<EventTrigger.Entry> triggers { get => default; set { } }
        public class Entry
        {
            public Entry() { }
            public EventTrigger.TriggerEvent callback;
            public EventTriggerType eventID;
        }
        public class TriggerEvent : global::UnityEngine.Events.UnityEvent<UnityEngine.EventSystems.BaseEventData>
        {
        }
    }
    public enum EventTriggerType : int { PointerEnter = 0, PointerExit = 1 }
    public abstract class UIBehaviour : global::UnityEngine.MonoBehaviour
    {
    }
}
