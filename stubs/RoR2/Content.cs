// Stand-in for RoR2's content definitions and catalogs: survivors, bodies, items, equipment, effects,
// skins, item display rules, language, inventories and equipment slots.
// The catalogs are filled as content is added (R2API's ContentAddition/ItemAPI, and the game's own
// content, see ContentManager) and give each entry the next index. Lookups work as the game's do.
// Inventory counts items by index and holds the current equipment; an EquipmentSlot fires it when its
// body's local player presses the equipment key (Q, RoR2's default) or when ExecuteIfReady is called,
// through PerformEquipmentAction (hooked; the game's own actions are for its own equipment, which the
// stand-in doesn't have, so it returns false). A ModelSkinController applies a SkinDef to its model by
// activating the objects of the skin's gameObjectActivations, found in the model at the same path as in
// the skin's rootObject; its Start (hooked) applies its body's skinIndex, and ApplySkin does nothing for
// the skin already current (currentSkinIndex starts at 0). A dropped pickup falls to the floor (y = 0)
// and stays (the stand-in has no pickup collection). Language holds English only; a token without text
// reads as itself.
using System;
using System.Collections.Generic;
using System.Linq;
using RoR2.ContentManagement;
using StandIn;
using UnityEngine;

namespace RoR2
{
    /// <summary>
    /// Imitates the game's catalogs as static lists, where an entry's position in its list is its
    /// index, and every catalog empties itself on Engine.OnReset. The body, item and equipment
    /// lookups first call ContentManager.EnsureGameContent, so the game's own entries are
    /// registered before any index is read; the effect lookups skip that call. Item and equipment
    /// Add refuse null, repeated or same-named defs and return false, while BodyCatalog and
    /// EffectCatalog append whatever they are given. PickupIndex numbers equipment after all items,
    /// so its values shift whenever ItemCatalog grows: with 3 items, FromEquipment of equipment 1
    /// gives value 4, and a fourth item would later read that value as an item.
    /// </summary>
    public enum BodyIndex : int { None = -1 }

    public static partial class BodyCatalog
    {
        private static readonly List<GameObject> s_bodyPrefabs = new List<GameObject>();
        static BodyCatalog() { Engine.OnReset += () => s_bodyPrefabs.Clear(); }

        internal static int count => s_bodyPrefabs.Count;

        internal static BodyIndex Add(GameObject bodyPrefab)
        {
            s_bodyPrefabs.Add(bodyPrefab);
            return (BodyIndex)(s_bodyPrefabs.Count - 1);
        }

        internal static bool Contains(GameObject bodyPrefab) => s_bodyPrefabs.Contains(bodyPrefab);

        public static BodyIndex FindBodyIndex(string bodyName)
        {
            ContentManager.EnsureGameContent();
            int i = s_bodyPrefabs.FindIndex(p => p && p.name == bodyName);
            return i < 0 ? BodyIndex.None : (BodyIndex)i;
        }

        public static BodyIndex FindBodyIndex(GameObject bodyPrefab)
        {
            ContentManager.EnsureGameContent();
            int i = s_bodyPrefabs.IndexOf(bodyPrefab);
            return i < 0 ? BodyIndex.None : (BodyIndex)i;
        }

        public static GameObject GetBodyPrefab(BodyIndex bodyIndex)
        {
            ContentManager.EnsureGameContent();
            int i = (int)bodyIndex;
            return i >= 0 && i < s_bodyPrefabs.Count ? s_bodyPrefabs[i] : null;
        }

        public static CharacterBody GetBodyPrefabBodyComponent(BodyIndex bodyIndex)
        {
            GameObject prefab = GetBodyPrefab(bodyIndex);
            return prefab ? prefab.GetComponent<CharacterBody>() : null;
        }
    }

    public enum SurvivorIndex : int { None = -1 }

    public partial class SurvivorDef : global::UnityEngine.ScriptableObject
    {
        public GameObject bodyPrefab;
        public string cachedName;
        public string descriptionToken;
        public GameObject displayPrefab;
        public string outroFlavorToken;
        public Color primaryColor;
        public SurvivorIndex survivorIndex { get; internal set; } = SurvivorIndex.None;
    }

    // ---- Items and equipment ----

    public enum ItemIndex : int { None = -1 }
    public enum ItemTier : int { Tier1 = 0, Tier2 = 1, Tier3 = 2, Lunar = 3, Boss = 4, NoTier = 5 }

    public partial class ItemDef : global::UnityEngine.ScriptableObject
    {
        public string nameToken;
        public ItemTier tier = ItemTier.NoTier;
        public ItemIndex itemIndex { get; set; } = ItemIndex.None;
    }

    public static partial class ItemCatalog
    {
        private static readonly List<ItemDef> s_itemDefs = new List<ItemDef>();
        static ItemCatalog() { Engine.OnReset += () => s_itemDefs.Clear(); }

        internal static int itemCount => s_itemDefs.Count;

        internal static bool Add(ItemDef itemDef)
        {
            if (itemDef == null || s_itemDefs.Contains(itemDef)) return false;
            if (!string.IsNullOrEmpty(itemDef.name) && s_itemDefs.Any(d => d.name == itemDef.name)) return false;
            itemDef.itemIndex = (ItemIndex)s_itemDefs.Count;
            s_itemDefs.Add(itemDef);
            return true;
        }

        public static IEnumerable<ItemIndex> allItems
        {
            get
            {
                ContentManager.EnsureGameContent();
                return Enumerable.Range(0, s_itemDefs.Count).Select(i => (ItemIndex)i).ToArray();
            }
        }

        public static ItemDef GetItemDef(ItemIndex itemIndex)
        {
            ContentManager.EnsureGameContent();
            int i = (int)itemIndex;
            return i >= 0 && i < s_itemDefs.Count ? s_itemDefs[i] : null;
        }
    }

    public enum EquipmentIndex : int { None = -1 }

    public partial class EquipmentDef : global::UnityEngine.ScriptableObject
    {
        public string nameToken;
        public float cooldown;
        public bool isLunar;
        public EquipmentIndex equipmentIndex { get; set; } = EquipmentIndex.None;
    }

    public static partial class EquipmentCatalog
    {
        private static readonly List<EquipmentDef> s_equipmentDefs = new List<EquipmentDef>();
        static EquipmentCatalog() { Engine.OnReset += () => s_equipmentDefs.Clear(); }

        internal static bool Add(EquipmentDef equipmentDef)
        {
            if (equipmentDef == null || s_equipmentDefs.Contains(equipmentDef)) return false;
            if (!string.IsNullOrEmpty(equipmentDef.name) && s_equipmentDefs.Any(d => d.name == equipmentDef.name)) return false;
            equipmentDef.equipmentIndex = (EquipmentIndex)s_equipmentDefs.Count;
            s_equipmentDefs.Add(equipmentDef);
            return true;
        }

        public static IEnumerable<EquipmentIndex> allEquipment
        {
            get
            {
                ContentManager.EnsureGameContent();
                return Enumerable.Range(0, s_equipmentDefs.Count).Select(i => (EquipmentIndex)i).ToArray();
            }
        }

        public static EquipmentDef GetEquipmentDef(EquipmentIndex equipmentIndex)
        {
            ContentManager.EnsureGameContent();
            int i = (int)equipmentIndex;
            return i >= 0 && i < s_equipmentDefs.Count ? s_equipmentDefs[i] : null;
        }
    }

    // What a pickup gives: an item or an equipment, numbered items first then equipment
    public partial struct PickupIndex : IEquatable<PickupIndex>
    {
        public readonly int value;
        private PickupIndex(int value) { this.value = value; }

        public static readonly PickupIndex none = new PickupIndex(-1);
        public static PickupIndex FromItem(ItemIndex itemIndex) => new PickupIndex((int)itemIndex);
        public static PickupIndex FromEquipment(EquipmentIndex equipmentIndex) => new PickupIndex(ItemCatalog.itemCount + (int)equipmentIndex);

        public ItemIndex itemIndex => value >= 0 && value < ItemCatalog.itemCount ? (ItemIndex)value : ItemIndex.None;
        public EquipmentIndex equipmentIndex => value >= ItemCatalog.itemCount ? (EquipmentIndex)(value - ItemCatalog.itemCount) : EquipmentIndex.None;

        public bool Equals(PickupIndex other) => value == other.value;
        public override bool Equals(object obj) => obj is PickupIndex p && Equals(p);
        public override int GetHashCode() => value;
        public override string ToString() => "PickupIndex(" + value + ")";
    }

    // A dropped pickup: it flies from where it was dropped and comes to rest on the stage's floor (y = 0)
    public partial class PickupDropletController : global::UnityEngine.MonoBehaviour
    {
        public PickupIndex pickupIndex = PickupIndex.none;
        public Vector3 velocity;
        public bool landed;

        public static void CreatePickupDroplet(PickupIndex pickupIndex, Vector3 position, Vector3 velocity)
        {
            var go = new GameObject("PickupDroplet");
            go.transform.position = position;
            var droplet = go.AddComponent<PickupDropletController>();
            droplet.pickupIndex = pickupIndex;
            droplet.velocity = velocity;
            UnityEngine.Networking.NetworkServer.Spawn(go);
        }

        private void FixedUpdate()
        {
            if (landed) return;
            velocity += new Vector3(0f, -30f, 0f) * Time.fixedDeltaTime;
            Vector3 p = transform.position + velocity * Time.fixedDeltaTime;
            if (p.y <= 0f) { p.y = 0f; velocity = Vector3.zero; landed = true; }
            transform.position = p;
        }
    }

    public partial class Inventory : global::UnityEngine.Networking.NetworkBehaviour
    {
        private readonly List<int> m_itemStacks = new List<int>();
        private EquipmentIndex m_equipmentIndex = EquipmentIndex.None;

        public EquipmentIndex currentEquipmentIndex => m_equipmentIndex;

        public int GetItemCount(ItemIndex itemIndex)
        {
            int i = (int)itemIndex;
            return i >= 0 && i < m_itemStacks.Count ? m_itemStacks[i] : 0;
        }

        public int GetItemCount(ItemDef itemDef) => itemDef ? GetItemCount(itemDef.itemIndex) : 0;

        // The count that counts for the item's effects (the stand-in has no temporary items)
        public int GetItemCountEffective(ItemDef itemDef) => GetItemCount(itemDef);

        public void GiveItem(ItemIndex itemIndex, int count = 1)
        {
            int i = (int)itemIndex;
            if (i < 0 || count <= 0) return;
            while (m_itemStacks.Count <= i) m_itemStacks.Add(0);
            m_itemStacks[i] += count;
        }

        public void GiveItem(ItemDef itemDef, int count = 1) { if (itemDef) GiveItem(itemDef.itemIndex, count); }

        public void CopyItemsFrom(Inventory other)
        {
            m_itemStacks.Clear();
            m_itemStacks.AddRange(other.m_itemStacks);
        }

        public void SetEquipmentIndex(EquipmentIndex newEquipmentIndex) => m_equipmentIndex = newEquipmentIndex;
    }

    // On a body: fires its master's current equipment, then waits the equipment's cooldown
    public partial class EquipmentSlot : global::UnityEngine.Networking.NetworkBehaviour
    {
        public const KeyCode ActivateKey = KeyCode.Q;
        private float m_cooldownTimer;

        public bool PerformEquipmentAction(global::RoR2.EquipmentDef equipmentDef) => On.RoR2.EquipmentSlot.PerformEquipmentAction_Chain((s, equipmentDef) => s.PerformEquipmentActionBody(equipmentDef))(this, equipmentDef);
        // The game's actions are for its own equipment; the stand-in has none of it
        private bool PerformEquipmentActionBody(global::RoR2.EquipmentDef equipmentDef) { return false; }

        public CharacterBody characterBody => GetComponent<CharacterBody>();
        public Inventory inventory => characterBody ? characterBody.inventory : null;
        public EquipmentIndex equipmentIndex => inventory ? inventory.currentEquipmentIndex : EquipmentIndex.None;
        public float cooldownTimer => m_cooldownTimer;

        private void Update()
        {
            if (m_cooldownTimer > 0f) m_cooldownTimer = Mathf.Max(0f, m_cooldownTimer - Time.deltaTime);
            CharacterBody body = characterBody;
            if (hasAuthority && body && body.isPlayerControlled && Input.GetKeyDown(ActivateKey)) ExecuteIfReady();
        }

        // Uses the equipment if there is one and it is off cooldown; true when its action was performed
        public bool ExecuteIfReady()
        {
            EquipmentDef def = EquipmentCatalog.GetEquipmentDef(equipmentIndex);
            if (def == null || m_cooldownTimer > 0f) return false;
            if (!PerformEquipmentAction(def)) return false;
            m_cooldownTimer = def.cooldown;
            return true;
        }
    }

    // ---- Item displays ----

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

    public enum ItemDisplayRuleType : int { ParentedPrefab = 0 }

    public partial struct DisplayRuleGroup
    {
        public ItemDisplayRule[] rules;
    }

    // The display rules of a body's model, grouped by item or equipment name
    public partial class ItemDisplayRuleSet : global::UnityEngine.ScriptableObject
    {
        public NamedRuleGroup[] namedItemRuleGroups = new NamedRuleGroup[0];
        public NamedRuleGroup[] namedEquipmentRuleGroups = new NamedRuleGroup[0];

        public partial struct NamedRuleGroup
        {
            public DisplayRuleGroup displayRuleGroup;
            public string name;
        }
    }

    // ---- Effects ----

    public enum EffectIndex : int { Invalid = -1 }

    public partial class EffectDef
    {
        public EffectDef() { }
        public EffectDef(UnityEngine.GameObject a0) { prefab = a0; }

        private GameObject m_prefab;
        public GameObject prefab
        {
            get => m_prefab;
            set
            {
                m_prefab = value;
                prefabName = value ? value.name : null;
                prefabEffectComponent = value ? value.GetComponent<EffectComponent>() : null;
                prefabVfxAttributes = value ? value.GetComponent<VFXAttributes>() : null;
            }
        }
        public EffectIndex index { get; internal set; } = EffectIndex.Invalid;
        public EffectComponent prefabEffectComponent { get; private set; }
        public VFXAttributes prefabVfxAttributes { get; private set; }
        public string prefabName { get; private set; }
    }

    public static partial class EffectCatalog
    {
        private static EffectDef[] entries = new EffectDef[0];
        private static Dictionary<string, EffectIndex> nameToEffectIndex = new Dictionary<string, EffectIndex>();
        static EffectCatalog()
        {
            Engine.OnReset += () => { entries = new EffectDef[0]; nameToEffectIndex = new Dictionary<string, EffectIndex>(); };
        }


        internal static bool Contains(GameObject prefab) => entries.Any(e => e.prefab == prefab);

        internal static EffectIndex Add(EffectDef effectDef)
        {
            int i = entries.Length;
            Array.Resize(ref entries, i + 1);
            entries[i] = effectDef;
            effectDef.index = (EffectIndex)i;
            if (effectDef.prefabEffectComponent) effectDef.prefabEffectComponent.effectIndex = (EffectIndex)i;
            if (effectDef.prefabName != null && !nameToEffectIndex.ContainsKey(effectDef.prefabName))
                nameToEffectIndex.Add(effectDef.prefabName, (EffectIndex)i);
            return (EffectIndex)i;
        }

        public static EffectDef GetEffectDef(EffectIndex effectIndex)
        {
            int i = (int)effectIndex;
            return i >= 0 && i < entries.Length ? entries[i] : null;
        }

        public static EffectIndex FindEffectIndexFromPrefab(GameObject effectPrefab)
        {
            if (effectPrefab == null) return EffectIndex.Invalid;
            EffectComponent component = effectPrefab.GetComponent<EffectComponent>();
            if (component && GetEffectDef(component.effectIndex)?.prefab == effectPrefab) return component.effectIndex;
            for (int i = 0; i < entries.Length; i++) if (entries[i].prefab == effectPrefab) return (EffectIndex)i;
            return EffectIndex.Invalid;
        }

        public static EffectIndex FindEffectIndexFromName(string prefabName) =>
            prefabName != null && nameToEffectIndex.TryGetValue(prefabName, out EffectIndex i) ? i : EffectIndex.Invalid;
    }

    // On an effect prefab: its catalog index and how it follows the object it refers to. The effect's
    // spawn data is set by EffectManager when it is spawned.
    public partial class EffectComponent : global::UnityEngine.MonoBehaviour
    {
        public EffectIndex effectIndex = EffectIndex.Invalid;
        public bool parentToReferencedTransform;
        public bool positionAtReferencedTransform;
        [NonSerialized] public EffectData effectData;
    }

    // Destroys its object once it has lived `duration` seconds
    public partial class DestroyOnTimer : global::UnityEngine.MonoBehaviour
    {
        public float duration;
        private float m_age;

        private void FixedUpdate()
        {
            m_age += Time.fixedDeltaTime;
            if (m_age >= duration) Destroy(gameObject);
        }
    }

    // Marks an effect as a visual effect (the game uses it to budget effects; nothing here)
    public partial class VFXAttributes : global::UnityEngine.MonoBehaviour
    {
    }

    // ---- Skins ----

    public partial class UnlockableDef : global::UnityEngine.ScriptableObject
    {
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

    public partial class SkinDef : global::UnityEngine.ScriptableObject
    {
        public SkinDef[] baseSkins;
        public Sprite icon;
        public string nameToken;
        public GameObject rootObject;
        public SkinDefParams skinDefParams;
        public UnlockableDef unlockableDef;

        // Applies the skin (its base skins first) to a model made from rootObject
        public void Apply(GameObject modelObject)
        {
            if (baseSkins != null) foreach (SkinDef baseSkin in baseSkins) if (baseSkin) baseSkin.Apply(modelObject);
            if (skinDefParams == null || skinDefParams.gameObjectActivations == null) return;
            foreach (SkinDefParams.GameObjectActivation activation in skinDefParams.gameObjectActivations)
            {
                GameObject target = Resolve(activation.gameObject, modelObject);
                if (target) target.SetActive(activation.shouldActivate);
            }
        }

        // The object of the model at the same path under the model as `original` has under rootObject
        private GameObject Resolve(GameObject original, GameObject modelObject)
        {
            if (original == null || modelObject == null) return null;
            if (original.transform == modelObject.transform || original.transform.IsChildOf(modelObject.transform)) return original;
            if (rootObject == null) return null;
            var path = new List<string>();
            for (Transform t = original.transform; t != rootObject.transform; t = t.parent)
            {
                if (t == null) return null;
                path.Insert(0, t.name);
            }
            Transform found = path.Count == 0 ? modelObject.transform : modelObject.transform.Find(string.Join("/", path));
            return found ? found.gameObject : null;
        }
    }

    public partial class ModelSkinController : global::UnityEngine.MonoBehaviour
    {
        public bool DelayLoadingAnimatorUntilMaterialsHaveCompleted;
        public ModelSkinController.AsyncPrefabInstantiationData[] prefabInstantiationDatas;
        public SkinDef[] skins = new SkinDef[0];
        public event System.Action<int> onSkinApplied;
        private Animator animator;

        public int currentSkinIndex { get; private set; }

        public partial struct AsyncPrefabInstantiationData
        {
        }

        private void Awake() => animator = GetComponent<Animator>();

        // Applies the skin of its body (the body's chosen skin index)
        private void Start() => On.RoR2.ModelSkinController.Start_Chain((s) => s.StartBody())(this);
        private void StartBody()
        {
            CharacterBody body = GetComponentInParent<CharacterBody>();
            if (body) ApplySkin((int)body.skinIndex);
        }

        public void ApplySkin(int skinIndex)
        {
            if (skins == null || skinIndex < 0 || skinIndex >= skins.Length || skinIndex == currentSkinIndex) return;
            currentSkinIndex = skinIndex;
            skins[skinIndex].Apply(gameObject);
            onSkinApplied?.Invoke(skinIndex);
        }
    }

    public static partial class SkinCatalog
    {
        // The skins of a body: those of its model's ModelSkinController
        public static SkinDef[] GetBodySkinDefs(BodyIndex bodyIndex)
        {
            GameObject body = BodyCatalog.GetBodyPrefab(bodyIndex);
            if (body == null) return new SkinDef[0];
            Transform model = body.GetComponent<ModelLocator>()?.modelTransform;
            ModelSkinController controller = (model ? model.GetComponent<ModelSkinController>() : null)
                ?? body.GetComponent<ModelSkinController>()
                ?? body.GetComponentInChildren<ModelSkinController>(true);
            return controller && controller.skins != null ? (SkinDef[])controller.skins.Clone() : new SkinDef[0];
        }
    }

    // ---- Language ----

    public partial class Language
    {
        private static Language s_english;
        private static Language s_current;
        static Language() { Engine.OnReset += () => { s_english = null; s_current = null; }; }

        private readonly Dictionary<string, string> m_strings = new Dictionary<string, string>();

        private Language() { }

        public static Language english => s_english ?? (s_english = new Language());
        public static Language currentLanguage => s_current ?? (s_current = english);
        public static event System.Action onCurrentLanguageChanged;

        public static string GetString(string token)
        {
            if (token == null) return null;
            if (currentLanguage.m_strings.TryGetValue(token, out string s)) return s;
            return english.m_strings.TryGetValue(token, out s) ? s : token;
        }

        public void SetStringByToken(string token, string localizedString) => m_strings[token] = localizedString;
    }

    public partial class ViewablesCatalog
    {
        public partial class Node
        {
            public readonly string name;
            public readonly bool isFolder;
            public readonly List<Node> children = new List<Node>();
            public Node parent { get; private set; }

            public Node(string a0, bool a1, RoR2.ViewablesCatalog.Node a2)
            {
                name = a0;
                isFolder = a1;
                parent = a2;
                a2?.children.Add(this);
            }
        }
    }
}
