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

namespace RoR2
{
    public static partial class BodyCatalog
    {
        public static BodyIndex FindBodyIndex(string bodyName) { throw new System.NotImplementedException(); }
        public static CharacterBody GetBodyPrefabBodyComponent(BodyIndex bodyIndex) { throw new System.NotImplementedException(); }
    }
    public enum BodyIndex : int { None = -1 }
    public partial class DestroyOnTimer : global::UnityEngine.MonoBehaviour
    {
        public float duration;
    }
    public partial struct DisplayRuleGroup
    {
        public ItemDisplayRule[] rules;
    }
    public static partial class EffectCatalog
    {
    }
    public partial class EffectComponent : global::UnityEngine.MonoBehaviour
    {
        public EffectIndex effectIndex;
        public bool parentToReferencedTransform;
        public bool positionAtReferencedTransform;
    }
    public partial class EffectDef
    {
        public EffectDef() { }
        public EffectDef(UnityEngine.GameObject a0) { }
        public EffectComponent prefabEffectComponent { get => default; set { } }
        public string prefabName { get => default; set { } }
    }
    public enum EffectIndex : int {  }
    public partial class EquipmentDef : global::UnityEngine.ScriptableObject
    {
        public string nameToken;
    }
    public partial class EquipmentSlot : global::UnityEngine.Networking.NetworkBehaviour
    {
        public bool PerformEquipmentAction(global::RoR2.EquipmentDef equipmentDef) => On.RoR2.EquipmentSlot.PerformEquipmentAction_Chain((s, equipmentDef) => s.PerformEquipmentActionBody(equipmentDef))(this, equipmentDef);
        private bool PerformEquipmentActionBody(global::RoR2.EquipmentDef equipmentDef) { return default; }
    }
    public partial class Inventory : global::UnityEngine.Networking.NetworkBehaviour
    {
        public int GetItemCount(ItemDef itemDef) { throw new System.NotImplementedException(); }
        public int GetItemCount(ItemIndex itemIndex) { throw new System.NotImplementedException(); }
        public int GetItemCountEffective(ItemDef itemDef) { throw new System.NotImplementedException(); }
    }
    public static partial class ItemCatalog
    {
        public static IEnumerable<ItemIndex> allItems { get => default; set { } }
        public static ItemDef GetItemDef(ItemIndex itemIndex) { throw new System.NotImplementedException(); }
    }
    public partial class ItemDef : global::UnityEngine.ScriptableObject
    {
        public string nameToken;
        public ItemIndex itemIndex { get => default; set { } }
    }
    public partial struct ItemDisplayRule
    {
        public string childName;
        public GameObject followerPrefab;
        public LimbFlags limbMask;
        public Vector3 localAngles;
        public Vector3 localPos;
        public Vector3 localScale;
        public ItemDisplayRuleType ruleType;
    }
    public partial class ItemDisplayRuleSet : global::UnityEngine.ScriptableObject
    {
        public partial struct NamedRuleGroup
        {
            public DisplayRuleGroup displayRuleGroup;
            public string name;
        }
    }
    public enum ItemDisplayRuleType : int { ParentedPrefab = 0 }
    public enum ItemIndex : int {  }
    public partial class Language
    {
        public static Language currentLanguage { get => default; set { } }
        public static Language english { get => default; set { } }
        public static event System.Action onCurrentLanguageChanged;
        public static string GetString(string token) { throw new System.NotImplementedException(); }
        public void SetStringByToken(string token, string localizedString) { }
    }
    public partial class ModelSkinController : global::UnityEngine.MonoBehaviour
    {
        private void Start() => On.RoR2.ModelSkinController.Start_Chain((s) => s.StartBody())(this);
        private void StartBody() { }
        public bool DelayLoadingAnimatorUntilMaterialsHaveCompleted;
        public ModelSkinController.AsyncPrefabInstantiationData[] prefabInstantiationDatas;
        public SkinDef[] skins;
        public event System.Action<int> onSkinApplied;
        public partial struct AsyncPrefabInstantiationData
        {
        }
    }
    public partial class PickupDropletController : global::UnityEngine.MonoBehaviour
    {
        public static void CreatePickupDroplet(PickupIndex pickupIndex, Vector3 position, Vector3 velocity) { }
    }
    public partial struct PickupIndex
    {
    }
    public static partial class SkinCatalog
    {
        public static SkinDef[] GetBodySkinDefs(BodyIndex bodyIndex) { throw new System.NotImplementedException(); }
    }
    public partial class SkinDef : global::UnityEngine.ScriptableObject
    {
        public SkinDef[] baseSkins;
        public Sprite icon;
        public string nameToken;
        public GameObject rootObject;
        public SkinDefParams skinDefParams;
        public UnlockableDef unlockableDef;
    }
    public partial class SkinDefParams : global::UnityEngine.ScriptableObject
    {
        public SkinDefParams.GameObjectActivation[] gameObjectActivations;
        public CharacterModel.LightInfo[] lightReplacements;
        public SkinDefParams.MeshReplacement[] meshReplacements;
        public SkinDefParams.MinionSkinReplacement[] minionSkinReplacements;
        public SkinDefParams.ProjectileGhostReplacement[] projectileGhostReplacements;
        public CharacterModel.RendererInfo[] rendererInfos;
        public partial struct GameObjectActivation
        {
            public GameObject gameObject;
            public Vector3 localPosition;
            public Vector3 localRotation;
            public Vector3 localScale;
            public bool shouldActivate;
            public bool spawnPrefabOnModelObject;
        }
        public partial struct MeshReplacement
        {
        }
        public partial struct MinionSkinReplacement
        {
        }
        public partial struct ProjectileGhostReplacement
        {
        }
    }
    public partial class SurvivorDef : global::UnityEngine.ScriptableObject
    {
        public GameObject bodyPrefab;
        public string cachedName;
        public string descriptionToken;
        public GameObject displayPrefab;
        public string outroFlavorToken;
        public Color primaryColor;
        public SurvivorIndex survivorIndex { get => default; set { } }
    }
    public enum SurvivorIndex : int {  }
    public partial class UnlockableDef : global::UnityEngine.ScriptableObject
    {
    }
    public partial class VFXAttributes : global::UnityEngine.MonoBehaviour
    {
    }
    public partial class ViewablesCatalog
    {
        public partial class Node
        {
            public Node() { }
            public Node(string a0, bool a1, RoR2.ViewablesCatalog.Node a2) { }
        }
    }
}
