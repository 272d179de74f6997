// Stand-in for RoR2's ContentManager: the game's content, in the catalogs (RoR2.BodyCatalog, ItemCatalog,
// EffectCatalog, RoR2.Skills.SkillCatalog, ...) and in the lists kept here (survivors, masters,
// projectiles, entity states). It holds the game's own content and what R2API adds for plug-ins.
// The game's own content is taken, the first time any catalog is used, from the prefabs that
// LegacyResourcesAPI gives for the paths the mod knows: the Commando, Acrid and Mercenary bodies, the
// Commando player and monster masters, the Lemurian, Golem and Titan spawn cards' masters and bodies,
// the one vanilla survivor (Commando, with a display made from its model), the effects the stand-in
// spawns (feather, landing impact, teleport) and RoR2Content's items.
// Prefabs that LegacyResourcesAPI doesn't give are left out. InitCatalogs (StandIn.Scenes.LoadContent)
// is the point where the game has loaded its content: R2API refuses additions after it, as R2API does
// once the catalogs are built.
using System;
using System.Collections.Generic;
using System.Reflection;
using StandIn;
using UnityEngine;

namespace RoR2.ContentManagement
{
    public static partial class ContentManager
    {
        private static readonly List<SurvivorDef> s_survivorDefs = new List<SurvivorDef>();
        private static readonly List<GameObject> s_masterPrefabs = new List<GameObject>();
        private static readonly List<GameObject> s_projectilePrefabs = new List<GameObject>();
        private static readonly List<Type> s_entityStateTypes = new List<Type>();
        private static bool s_gameContentLoaded, s_loadingGameContent;

        static ContentManager()
        {
            Engine.OnReset += () =>
            {
                s_survivorDefs.Clear(); s_masterPrefabs.Clear(); s_projectilePrefabs.Clear(); s_entityStateTypes.Clear();
                s_gameContentLoaded = false; catalogsInitialized = false;
            };
        }

        // Set once the game has loaded its content (its catalogs are built)
        public static bool catalogsInitialized { get; private set; }

        public static SurvivorDef[] survivorDefs { get { EnsureGameContent(); return s_survivorDefs.ToArray(); } }
        public static GameObject[] masterPrefabs { get { EnsureGameContent(); return s_masterPrefabs.ToArray(); } }
        public static GameObject[] projectilePrefabs { get { EnsureGameContent(); return s_projectilePrefabs.ToArray(); } }

        internal static void InitCatalogs()
        {
            EnsureGameContent();
            catalogsInitialized = true;
        }

        internal static bool AddSurvivorDef(SurvivorDef survivorDef)
        {
            EnsureGameContent();
            if (s_survivorDefs.Contains(survivorDef) || s_survivorDefs.Exists(s => s.cachedName == survivorDef.cachedName)) return false;
            survivorDef.survivorIndex = (SurvivorIndex)s_survivorDefs.Count;
            s_survivorDefs.Add(survivorDef);
            return true;
        }

        internal static bool AddBody(GameObject bodyPrefab)
        {
            EnsureGameContent();
            if (BodyCatalog.Contains(bodyPrefab) || BodyCatalog.FindBodyIndex(bodyPrefab.name) != BodyIndex.None) return false;
            BodyCatalog.Add(bodyPrefab);
            return true;
        }

        internal static bool AddMaster(GameObject masterPrefab) => AddUnique(s_masterPrefabs, masterPrefab);
        internal static bool AddProjectile(GameObject projectilePrefab) => AddUnique(s_projectilePrefabs, projectilePrefab);

        internal static bool AddEntityState(Type stateType)
        {
            EnsureGameContent();
            if (s_entityStateTypes.Contains(stateType)) return false;
            s_entityStateTypes.Add(stateType);
            return true;
        }

        private static bool AddUnique(List<GameObject> list, GameObject prefab)
        {
            EnsureGameContent();
            if (list.Contains(prefab) || list.Exists(p => p && p.name == prefab.name)) return false;
            list.Add(prefab);
            return true;
        }

        // ---- The game's own content ----

        private static readonly string[] s_gameBodyPaths =
        {
            "Prefabs/CharacterBodies/CommandoBody", "Prefabs/CharacterBodies/CrocoBody", "Prefabs/CharacterBodies/MercBody",
        };
        private static readonly string[] s_gameMasterPaths =
        {
            "Prefabs/CharacterMasters/CommandoMaster", "Prefabs/CharacterMasters/CommandoMonsterMaster",
        };
        private static readonly string[] s_gameSpawnCardPaths =
        {
            "spawncards/characterspawncards/cscLemurian", "spawncards/characterspawncards/cscGolem",
            "spawncards/characterspawncards/titan/cscTitanGolemPlains",
        };
        // The game's effects that the stand-in spawns; the EffectCatalog lists them by prefab name
        private static readonly string[] s_gameEffectPaths =
        {
            "Prefabs/Effects/FeatherEffect", "Prefabs/Effects/ImpactEffects/CharacterLandImpact", "Prefabs/Effects/TeleportOutBoom",
        };
        // RoR2Content's items present in the stand-in: field name, tier, English name
        private static readonly (string field, ItemTier tier, string displayName)[] s_gameItems =
        {
            ("InvadingDoppelganger", ItemTier.NoTier, "Invading Doppelganger"),
            ("JumpBoost", ItemTier.Tier2, "Wax Quail"),
            ("ShieldOnly", ItemTier.Lunar, "Transcendence"),
            ("LunarBadLuck", ItemTier.Lunar, "Purity"),
        };

        internal static void EnsureGameContent()
        {
            if (s_gameContentLoaded || s_loadingGameContent) return;
            s_loadingGameContent = true;
            try
            {
                foreach (string path in s_gameBodyPaths) AddGameBody(LegacyResourcesAPI.Load<GameObject>(path));
                foreach (string path in s_gameMasterPaths) AddGameMaster(LegacyResourcesAPI.Load<GameObject>(path));
                foreach (string path in s_gameSpawnCardPaths) AddGameMaster(LegacyResourcesAPI.Load<CharacterSpawnCard>(path)?.prefab);
                AddCommandoSurvivor(LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody"));
                foreach (string path in s_gameEffectPaths) EffectCatalog.Add(new EffectDef(LegacyResourcesAPI.Load<GameObject>(path)));
                AddGameItems();
            }
            finally
            {
                s_loadingGameContent = false;
                s_gameContentLoaded = true;
            }
        }

        private static void AddGameBody(GameObject body)
        {
            if (body && !BodyCatalog.Contains(body)) BodyCatalog.Add(body);
        }

        private static void AddGameMaster(GameObject master)
        {
            if (!master) return;
            if (!s_masterPrefabs.Contains(master)) s_masterPrefabs.Add(master);
            AddGameBody(master.GetComponent<CharacterMaster>()?.bodyPrefab);
        }

        private static void AddCommandoSurvivor(GameObject body)
        {
            if (!body) return;
            Transform model = body.GetComponent<ModelLocator>()?.modelTransform;
            GameObject display = null;
            if (model && model != body.transform)
            {
                display = UnityEngine.Object.Instantiate(model.gameObject, Engine.AssetRoot);
                display.name = "CommandoDisplay";
            }
            var commando = ScriptableObject.CreateInstance<SurvivorDef>();
            commando.name = commando.cachedName = "Commando";
            commando.bodyPrefab = body;
            commando.displayPrefab = display;
            commando.descriptionToken = "COMMANDO_DESCRIPTION";
            commando.outroFlavorToken = "COMMANDO_OUTRO_FLAVOR";
            commando.primaryColor = new Color(0.929f, 0.588f, 0.075f);
            commando.survivorIndex = (SurvivorIndex)s_survivorDefs.Count;
            s_survivorDefs.Add(commando);
            Language.english.SetStringByToken("COMMANDO_BODY_NAME", "Commando");
            Language.english.SetStringByToken("COMMANDO_DESCRIPTION", "The Commando is a highly mobile soldier with adaptable weapons.");
            Language.english.SetStringByToken("COMMANDO_OUTRO_FLAVOR", "..and so he left, with everything he could carry.");
        }

        private static void AddGameItems()
        {
            foreach (var (field, tier, displayName) in s_gameItems)
            {
                FieldInfo f = typeof(RoR2Content.Items).GetField(field, BindingFlags.Public | BindingFlags.Static);
                if (f == null) continue;
                var def = (ItemDef)f.GetValue(null);
                if (def == null)
                {
                    def = ScriptableObject.CreateInstance<ItemDef>();
                    def.name = field;
                    def.nameToken = "ITEM_" + field.ToUpperInvariant() + "_NAME";
                    def.tier = tier;
                    f.SetValue(null, def);
                }
                ItemCatalog.Add(def);
                if (!string.IsNullOrEmpty(def.nameToken)) Language.english.SetStringByToken(def.nameToken, displayName);
            }
        }
    }
}
