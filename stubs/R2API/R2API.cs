// Stand-in for R2API's submodules the mod uses (every submodule counts as loaded). ContentAddition puts
// survivors, bodies, masters, skills, entity states, effects and projectiles into the game's catalogs
// (RoR2.ContentManagement.ContentManager and the RoR2 catalogs) and answers false, with an error logged,
// where R2API refuses: a duplicate, a prefab without the component its catalog needs, or any addition
// once the game has built its catalogs. ItemAPI does the same for items and equipment. PrefabAPI's
// InstantiateClone makes a prefab: a clone kept under Engine.AssetRoot (inactive, so no Awake) named as
// asked; a networked one is listed as a network prefab, and is reported when it has no NetworkIdentity
// by the time the game registers network prefabs (RegisterNetworkPrefabs, at the run's start).
// LoadoutAPI makes blank skin icons named by their colours; SoundAPI loads sound banks into the Wwise
// stand-in.
using System;
using System.Collections.Generic;
using EntityStates;
using RoR2;
using RoR2.ContentManagement;
using RoR2.Projectile;
using RoR2.Skills;
using StandIn;
using UnityEngine;
using UnityEngine.Networking;

namespace R2API
{
    public static partial class R2API
    {
        public const string PluginGUID = "com.bepis.r2api";
    }

    public static partial class ContentAddition
    {
        internal static bool Reject(string what, string name, string reason)
        {
            Debug.LogError("R2API: " + what + " '" + name + "' was not added: " + reason);
            return false;
        }

        private static bool CanAdd(string what, UnityEngine.Object content)
        {
            if (content == null) return Reject(what, "null", "it is null");
            if (ContentManager.catalogsInitialized) return Reject(what, content.name, "the catalogs are already built");
            return true;
        }

        private static bool CanAddPrefab<TComponent>(string what, GameObject prefab)
        {
            if (!CanAdd(what, prefab)) return false;
            if (prefab.GetComponent<TComponent>() == null) return Reject(what, prefab.name, "it has no " + typeof(TComponent).Name);
            return true;
        }

        public static bool AddSurvivorDef(SurvivorDef survivorDef)
        {
            if (!CanAdd("SurvivorDef", survivorDef)) return false;
            if (survivorDef.bodyPrefab == null) return Reject("SurvivorDef", survivorDef.cachedName, "it has no bodyPrefab");
            return ContentManager.AddSurvivorDef(survivorDef) || Reject("SurvivorDef", survivorDef.cachedName, "it is already added");
        }

        public static bool AddBody(GameObject bodyPrefab) =>
            CanAddPrefab<CharacterBody>("body", bodyPrefab)
            && (ContentManager.AddBody(bodyPrefab) || Reject("body", bodyPrefab.name, "it is already added"));

        public static bool AddMaster(GameObject masterPrefab) =>
            CanAddPrefab<CharacterMaster>("master", masterPrefab)
            && (ContentManager.AddMaster(masterPrefab) || Reject("master", masterPrefab.name, "it is already added"));

        public static bool AddProjectile(GameObject projectilePrefab) =>
            CanAddPrefab<ProjectileController>("projectile", projectilePrefab)
            && (ContentManager.AddProjectile(projectilePrefab) || Reject("projectile", projectilePrefab.name, "it is already added"));

        public static bool AddEffect(GameObject effectPrefab)
        {
            if (!CanAddPrefab<EffectComponent>("effect", effectPrefab)) return false;
            if (EffectCatalog.Contains(effectPrefab) || EffectCatalog.FindEffectIndexFromName(effectPrefab.name) != EffectIndex.Invalid)
                return Reject("effect", effectPrefab.name, "it is already added");
            EffectCatalog.Add(new EffectDef(effectPrefab));
            return true;
        }

        public static bool AddSkillDef(SkillDef skillDef)
        {
            if (!CanAdd("SkillDef", skillDef)) return false;
            ContentManager.EnsureGameContent();
            return SkillCatalog.AddSkillDef(skillDef) || Reject("SkillDef", skillDef.skillName, "it is already added");
        }

        public static bool AddSkillFamily(SkillFamily skillFamily)
        {
            if (!CanAdd("SkillFamily", skillFamily)) return false;
            ContentManager.EnsureGameContent();
            return SkillCatalog.AddSkillFamily(skillFamily) || Reject("SkillFamily", skillFamily.name, "it is already added");
        }

        // The state type, which the game can then make by name; wasAdded is false when it already was there
        public static Type AddEntityState<T>(out bool wasAdded) where T : EntityState
        {
            wasAdded = !ContentManager.catalogsInitialized && ContentManager.AddEntityState(typeof(T));
            return typeof(T);
        }
    }

    public partial class CustomItem
    {
        public ItemDef ItemDef;
        public ItemDisplayRule[] ItemDisplayRules;

        public CustomItem(RoR2.ItemDef a0, RoR2.ItemDisplayRule[] a1) { ItemDef = a0; ItemDisplayRules = a1; }
    }

    public partial class CustomEquipment
    {
        public EquipmentDef EquipmentDef;
        public ItemDisplayRule[] ItemDisplayRules;

        public CustomEquipment(RoR2.EquipmentDef a0, RoR2.ItemDisplayRule[] a1) { EquipmentDef = a0; ItemDisplayRules = a1; }
    }

    public static partial class ItemAPI
    {
        public static bool Add(CustomItem item)
        {
            if (item == null || item.ItemDef == null) return ContentAddition.Reject("item", "null", "it has no ItemDef");
            if (ContentManager.catalogsInitialized) return ContentAddition.Reject("item", item.ItemDef.name, "the catalogs are already built");
            ContentManager.EnsureGameContent();
            return ItemCatalog.Add(item.ItemDef) || ContentAddition.Reject("item", item.ItemDef.name, "it is already added");
        }

        public static bool Add(CustomEquipment item)
        {
            if (item == null || item.EquipmentDef == null) return ContentAddition.Reject("equipment", "null", "it has no EquipmentDef");
            if (ContentManager.catalogsInitialized) return ContentAddition.Reject("equipment", item.EquipmentDef.name, "the catalogs are already built");
            ContentManager.EnsureGameContent();
            return EquipmentCatalog.Add(item.EquipmentDef) || ContentAddition.Reject("equipment", item.EquipmentDef.name, "it is already added");
        }
    }

    public static partial class LoadoutAPI
    {
        public static bool Loaded => true;

        // A skin icon: a blank sprite split in four triangles of the given colours, named after them
        public static Sprite CreateSkinIcon(Color top, Color right, Color bottom, Color left) => new Sprite
        {
            name = "SkinIcon_" + ColorUtility.ToHtmlStringRGBA(top) + "_" + ColorUtility.ToHtmlStringRGBA(right)
                + "_" + ColorUtility.ToHtmlStringRGBA(bottom) + "_" + ColorUtility.ToHtmlStringRGBA(left),
        };
    }

    public static partial class PrefabAPI
    {
        private static readonly List<GameObject> s_networkedPrefabs = new List<GameObject>();
        static PrefabAPI() { Engine.OnReset += () => s_networkedPrefabs.Clear(); }

        public static GameObject InstantiateClone(this GameObject g, string nameToSet, bool registerNetwork = true)
        {
            GameObject clone = UnityEngine.Object.Instantiate(g, Engine.AssetRoot);
            clone.name = nameToSet;
            if (registerNetwork) s_networkedPrefabs.Add(clone);
            return clone;
        }


        // The game registering its network prefabs: each must have a NetworkIdentity by then
        internal static void RegisterNetworkPrefabs()
        {
            foreach (GameObject prefab in s_networkedPrefabs)
                if (prefab && prefab.GetComponent<NetworkIdentity>() == null)
                    Debug.LogError("R2API: network prefab '" + prefab.name + "' has no NetworkIdentity");
        }
    }

    public static partial class SoundAPI
    {
        public static partial class SoundBanks
        {
            // Loads a bank from its bytes into the sound engine; its bank id, or 0 when it isn't a bank
            public static uint Add(byte[] bank)
            {
                uint id = AkSoundEngine.LoadBankMemoryCopy(bank);
                if (id == AkSoundEngine.AK_INVALID_BANK_ID) Debug.LogError("R2API: the sound bank could not be loaded");
                return id;
            }
        }
    }

    // Declared as a dependency by the mod; nothing of it is called
    public static partial class NetworkingAPI
    {
    }

    // Declared as a dependency by the mod; nothing of it is called
    public static partial class RecalculateStatsAPI
    {
    }
}
