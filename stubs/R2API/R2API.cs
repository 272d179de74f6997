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

namespace R2API
{
    public static partial class ContentAddition
    {
        public static bool AddBody(GameObject bodyPrefab) { throw new System.NotImplementedException(); }
        public static bool AddEffect(GameObject effectPrefab) { throw new System.NotImplementedException(); }
        public static Type AddEntityState<T>(out bool wasAdded) where T : EntityState { throw new System.NotImplementedException(); }
        public static bool AddMaster(GameObject masterPrefab) { throw new System.NotImplementedException(); }
        public static bool AddProjectile(GameObject projectilePrefab) { throw new System.NotImplementedException(); }
        public static bool AddSkillDef(SkillDef skillDef) { throw new System.NotImplementedException(); }
        public static bool AddSkillFamily(SkillFamily skillFamily) { throw new System.NotImplementedException(); }
        public static bool AddSurvivorDef(SurvivorDef survivorDef) { throw new System.NotImplementedException(); }
    }
    public partial class CustomEquipment
    {
        public CustomEquipment() { }
        public CustomEquipment(RoR2.EquipmentDef a0, RoR2.ItemDisplayRule[] a1) { }
    }
    public partial class CustomItem
    {
        public CustomItem() { }
        public CustomItem(RoR2.ItemDef a0, RoR2.ItemDisplayRule[] a1) { }
    }
    public static partial class ItemAPI
    {
        public static bool Add(CustomEquipment item) { throw new System.NotImplementedException(); }
        public static bool Add(CustomItem item) { throw new System.NotImplementedException(); }
    }
    public static partial class LoadoutAPI
    {
        public static bool Loaded { get => default; set { } }
        public static Sprite CreateSkinIcon(Color top, Color right, Color bottom, Color left) { throw new System.NotImplementedException(); }
    }
    public static partial class NetworkingAPI
    {
    }
    public static partial class PrefabAPI
    {
        public static GameObject InstantiateClone(this GameObject g, string nameToSet, bool registerNetwork = true) { throw new System.NotImplementedException(); }
    }
    public static partial class R2API
    {
        public const string PluginGUID = "com.bepis.r2api";
    }
    public static partial class RecalculateStatsAPI
    {
    }
    public static partial class SoundAPI
    {
    }
}
