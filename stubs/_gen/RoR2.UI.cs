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

namespace RoR2.UI
{
    public class CharacterSelectController : global::UnityEngine.MonoBehaviour
    {
    }
    public class HealthBar : global::UnityEngine.MonoBehaviour
    {
    }
    public class HGHeaderNavigationController : global::UnityEngine.MonoBehaviour
    {
        public int currentHeaderIndex { get => default; set { } }
    }
    public class HGTextMeshProUGUI : global::TMPro.TextMeshProUGUI
    {
    }
    public class ItemInventoryDisplay : global::UnityEngine.MonoBehaviour
    {
        public GameObject itemIconPrefab;
    }
    public class LoadoutPanelController : global::UnityEngine.MonoBehaviour
    {
        public struct DisplayData
        {
            public BodyIndex bodyIndex;
        }
    }
    public class PauseScreenController : global::UnityEngine.MonoBehaviour
    {
    }
    public class TooltipProvider : global::UnityEngine.MonoBehaviour
    {
        public Color bodyColor;
        public Color titleColor;
    }
}
