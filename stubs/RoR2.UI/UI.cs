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

namespace RoR2.UI
{
    public partial class CharacterSelectController : global::UnityEngine.MonoBehaviour
    {
        public void OnLoadoutChangedGlobal(global::RoR2.UserProfile userProfile) => On.RoR2.UI.CharacterSelectController.OnLoadoutChangedGlobal_Chain((s, userProfile) => s.OnLoadoutChangedGlobalBody(userProfile))(this, userProfile);
        private void OnLoadoutChangedGlobalBody(global::RoR2.UserProfile userProfile) { }
        public void RebuildLocal(bool deselectButtons) => On.RoR2.UI.CharacterSelectController.RebuildLocal_Chain((s, deselectButtons) => s.RebuildLocalBody(deselectButtons))(this, deselectButtons);
        private void RebuildLocalBody(bool deselectButtons) { }
        public void ClientSetReady() => On.RoR2.UI.CharacterSelectController.ClientSetReady_Chain((s) => s.ClientSetReadyBody())(this);
        private void ClientSetReadyBody() { }
        private void OnDisable() => On.RoR2.UI.CharacterSelectController.OnDisable_Chain((s) => s.OnDisableBody())(this);
        private void OnDisableBody() { }
        private void OnEnable() => On.RoR2.UI.CharacterSelectController.OnEnable_Chain((s) => s.OnEnableBody())(this);
        private void OnEnableBody() { }
        private void Awake() => On.RoR2.UI.CharacterSelectController.Awake_Chain((s) => s.AwakeBody())(this);
        private void AwakeBody() { }
    }
    public partial class HealthBar : global::UnityEngine.MonoBehaviour
    {
        private void Start() => On.RoR2.UI.HealthBar.Start_Chain((s) => s.StartBody())(this);
        private void StartBody() { }
    }
    public partial class HGHeaderNavigationController : global::UnityEngine.MonoBehaviour
    {
        private void LateUpdate() => On.RoR2.UI.HGHeaderNavigationController.LateUpdate_Chain((s) => s.LateUpdateBody())(this);
        private void LateUpdateBody() { }
        public int currentHeaderIndex { get => default; set { } }
    }
    public partial class HGTextMeshProUGUI : global::TMPro.TextMeshProUGUI
    {
    }
    public partial class ItemInventoryDisplay : global::UnityEngine.MonoBehaviour
    {
        public GameObject itemIconPrefab;
    }
    public partial class LoadoutPanelController : global::UnityEngine.MonoBehaviour
    {
        public void Rebuild() => On.RoR2.UI.LoadoutPanelController.Rebuild_Chain((s) => s.RebuildBody())(this);
        private void RebuildBody() { }
        private void Awake() => On.RoR2.UI.LoadoutPanelController.Awake_Chain((s) => s.AwakeBody())(this);
        private void AwakeBody() { }
        public partial struct DisplayData
        {
            public BodyIndex bodyIndex;
        }
    }
    public partial class PauseScreenController : global::UnityEngine.MonoBehaviour
    {
        private void OnDisable() => On.RoR2.UI.PauseScreenController.OnDisable_Chain((s) => s.OnDisableBody())(this);
        private void OnDisableBody() { }
        private void OnEnable() => On.RoR2.UI.PauseScreenController.OnEnable_Chain((s) => s.OnEnableBody())(this);
        private void OnEnableBody() { }
    }
    public partial class TooltipProvider : global::UnityEngine.MonoBehaviour
    {
        public Color bodyColor;
        public Color titleColor;
    }
}
