// Stand-in for RoR2's UI components (RoR2.UI) in the lobby and the HUD, built by StandIn.Scenes:
// - CharacterSelectController: survivor icons (one Button per catalog survivor); clicking one makes it the
//   current survivor, and the next Update rebuilds (RebuildLocal): name, description and skill list, the
//   local player's mannequin, and the loadout panel's display data. It listens to the profile's loadout
//   changes (OnLoadoutChangedGlobal marks a rebuild) and its ready button calls ClientSetReady.
// - HGHeaderNavigationController: header buttons choose the tab; its LateUpdate shows the chosen tab's panel.
// - LoadoutPanelController: for its display data (profile, body) it rebuilds, in its LateUpdate, one Row per
//   GenericSkill not hidden in loadout select (the skill family's variants) and a skins row (SkinCatalog);
//   a row's choice buttons ("Choice (<row> <i>)") set the profile's loadout and raise its change.
// - HealthBar shows its source's health in its "ValueText"; PauseScreenController lists the open pause
//   screens; ItemInventoryDisplay, TooltipProvider and HGTextMeshProUGUI carry their settings only.
using System;
using System.Collections.Generic;
using RoR2.Skills;
using RoR2.SurvivorMannequins;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using StandIn;
using Object = UnityEngine.Object;

namespace RoR2.UI
{
    public partial class CharacterSelectController : global::UnityEngine.MonoBehaviour
    {
        private SurvivorDef currentSurvivorDef;
        private bool shouldRebuild;
        internal bool isReady;

        // The lobby's parts, set by the scene that builds it
        internal Transform survivorChoiceGrid;
        internal TMP_Text survivorNameText;
        internal TMP_Text survivorDescriptionText;
        internal Transform skillStrip;
        internal Button readyButton;
        internal LoadoutPanelController loadoutPanelController;
        internal SurvivorMannequinDioramaController diorama;

        internal SurvivorDef CurrentSurvivorDef => currentSurvivorDef;

        public void OnLoadoutChangedGlobal(global::RoR2.UserProfile userProfile) => On.RoR2.UI.CharacterSelectController.OnLoadoutChangedGlobal_Chain((s, userProfile) => s.OnLoadoutChangedGlobalBody(userProfile))(this, userProfile);
        private void OnLoadoutChangedGlobalBody(global::RoR2.UserProfile userProfile)
        {
            if (userProfile == LocalProfile()) shouldRebuild = true;
        }

        public void RebuildLocal(bool deselectButtons) => On.RoR2.UI.CharacterSelectController.RebuildLocal_Chain((s, deselectButtons) => s.RebuildLocalBody(deselectButtons))(this, deselectButtons);
        private void RebuildLocalBody(bool deselectButtons)
        {
            shouldRebuild = false;
            if (currentSurvivorDef == null) return;
            UserProfile profile = LocalProfile();
            GameObject bodyPrefab = currentSurvivorDef.bodyPrefab;
            BodyIndex bodyIndex = bodyPrefab != null ? BodyCatalog.FindBodyIndex(bodyPrefab.name) : BodyIndex.None;

            survivorNameText.text = currentSurvivorDef.cachedName;
            survivorDescriptionText.text = LoadoutPanelController.Localize(currentSurvivorDef.descriptionToken);
            foreach (Transform old in skillStrip) Object.DestroyImmediate(old.gameObject);
            GenericSkill[] skills = bodyPrefab != null ? bodyPrefab.GetComponents<GenericSkill>() : new GenericSkill[0];
            for (int i = 0; i < skills.Length; i++)
            {
                if (skills[i].hideInCharacterSelect || skills[i].skillFamily == null) continue;
                SkillFamily.Variant[] variants = skills[i].skillFamily.variants;
                uint chosen = profile != null ? profile.loadout.bodyLoadoutManager.GetSkillVariant(bodyIndex, i, skills[i].skillFamily.defaultVariantIndex) : skills[i].skillFamily.defaultVariantIndex;
                if (chosen >= variants.Length || variants[chosen].skillDef == null) continue;
                LoadoutPanelController.NewChild("SkillName", skillStrip, typeof(HGTextMeshProUGUI)).GetComponent<HGTextMeshProUGUI>().text = LoadoutPanelController.Localize(variants[chosen].skillDef.skillNameToken);
            }

            if (diorama != null) diorama.ShowLocalSurvivor(currentSurvivorDef);
            loadoutPanelController.SetDisplayData(new LoadoutPanelController.DisplayData { userProfile = profile, bodyIndex = bodyIndex });
        }

        public void ClientSetReady() => On.RoR2.UI.CharacterSelectController.ClientSetReady_Chain((s) => s.ClientSetReadyBody())(this);
        private void ClientSetReadyBody()
        {
            // Readying here only sets this local flag; RoR2's version sends each local player's
            // ready vote to the pregame controller over the network.
            if (currentSurvivorDef != null) isReady = true;
        }

        private void OnDisable() => On.RoR2.UI.CharacterSelectController.OnDisable_Chain((s) => s.OnDisableBody())(this);
        private void OnDisableBody()
        {
            UserProfile.onLoadoutChangedGlobal -= OnLoadoutChangedGlobal;
        }

        private void OnEnable() => On.RoR2.UI.CharacterSelectController.OnEnable_Chain((s) => s.OnEnableBody())(this);
        private void OnEnableBody()
        {
            UserProfile.onLoadoutChangedGlobal += OnLoadoutChangedGlobal;
        }

        private void Awake() => On.RoR2.UI.CharacterSelectController.Awake_Chain((s) => s.AwakeBody())(this);
        private void AwakeBody()
        {
            foreach (SurvivorDef survivorDef in RoR2.ContentManagement.ContentManager.survivorDefs)
            {
                GameObject icon = LoadoutPanelController.NewChild("SurvivorIcon (" + survivorDef.cachedName + ")", survivorChoiceGrid, typeof(Image), typeof(Button));
                SurvivorDef chosen = survivorDef;
                icon.GetComponent<Button>().onClick.AddListener(() => SelectSurvivor(chosen));
            }
            readyButton.onClick.AddListener(ClientSetReady);
        }

        private void Update()
        {
            if (shouldRebuild) RebuildLocal(false);
        }

        private void SelectSurvivor(SurvivorDef survivorDef)
        {
            if (survivorDef == currentSurvivorDef) return;
            currentSurvivorDef = survivorDef;
            isReady = false;
            shouldRebuild = true;
        }

        // The local player's profile; a local user that has none yet gets a new (default) one, as signing in would
        private static UserProfile LocalProfile()
        {
            LocalUser user = LocalUserManager.GetFirstLocalUser();
            if (user == null) return null;
            return user.userProfile ?? (user.userProfile = new UserProfile());
        }
    }

    public partial class HealthBar : global::UnityEngine.MonoBehaviour
    {
        public HealthComponent source;
        private TMP_Text valueText;

        private void Start() => On.RoR2.UI.HealthBar.Start_Chain((s) => s.StartBody())(this);
        private void StartBody()
        {
            valueText = transform.Find("ValueText")?.GetComponent<TMP_Text>();
        }

        private void Update()
        {
            if (source == null || valueText == null) return;
            // Only the numbers are written here; RoR2's HealthBar also draws the health as bar
            // segments.
            valueText.text = Mathf.CeilToInt(source.health) + " / " + Mathf.CeilToInt(source.GetHealthBarValues().maxHealthDisplayValue);
        }
    }

    public partial class HGHeaderNavigationController : global::UnityEngine.MonoBehaviour
    {
        internal partial struct Header
        {
            public Button headerButton;
            public GameObject headerRoot;
        }
        internal Header[] headers = new Header[0];
        private int m_currentHeaderIndex;

        public int currentHeaderIndex { get => m_currentHeaderIndex; private set => m_currentHeaderIndex = value; }

        private void Awake()
        {
            for (int i = 0; i < headers.Length; i++)
            {
                int index = i;
                headers[i].headerButton.onClick.AddListener(() => currentHeaderIndex = index);
            }
        }

        private void LateUpdate() => On.RoR2.UI.HGHeaderNavigationController.LateUpdate_Chain((s) => s.LateUpdateBody())(this);
        private void LateUpdateBody()
        {
            for (int i = 0; i < headers.Length; i++)
                if (headers[i].headerRoot != null) headers[i].headerRoot.SetActive(i == currentHeaderIndex);
        }
    }

    public partial class HGTextMeshProUGUI : global::TMPro.TextMeshProUGUI
    {
    }

    public partial class ItemInventoryDisplay : global::UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Only the icon prefab is kept here; RoR2's ItemInventoryDisplay lays out one icon per
        /// item in an inventory and keeps them in sync as it changes.
        /// </summary>
        public GameObject itemIconPrefab;
    }

    public partial class LoadoutPanelController : global::UnityEngine.MonoBehaviour
    {
        private DisplayData currentDisplayData = new DisplayData { bodyIndex = BodyIndex.None };
        private readonly List<Row> rows = new List<Row>();
        private bool rebuildPending;

        public void Rebuild() => On.RoR2.UI.LoadoutPanelController.Rebuild_Chain((s) => s.RebuildBody())(this);
        private void RebuildBody()
        {
            DestroyRows();
            BodyIndex bodyIndex = currentDisplayData.bodyIndex;
            if (bodyIndex == BodyIndex.None) return;
            CharacterBody body = BodyCatalog.GetBodyPrefabBodyComponent(bodyIndex);
            if (body == null) return;
            GenericSkill[] skills = body.GetComponents<GenericSkill>();
            for (int i = 0; i < skills.Length; i++)
                if (!skills[i].hideInLoadoutSelect) rows.Add(Row.FromSkillSlot(this, bodyIndex, i, skills[i]));
            SkinDef[] skins = SkinCatalog.GetBodySkinDefs(bodyIndex);
            if (skins != null && skins.Length > 0) rows.Add(Row.FromSkin(this, bodyIndex));
        }

        // Nothing to prepare: rows are built under the panel itself
        private void Awake() => On.RoR2.UI.LoadoutPanelController.Awake_Chain((s) => s.AwakeBody())(this);
        private void AwakeBody() { }

        // Rebuilt in LateUpdate, once the character select's RebuildLocal (and its hooks) has run
        internal void SetDisplayData(DisplayData displayData)
        {
            if (displayData.userProfile == currentDisplayData.userProfile && displayData.bodyIndex == currentDisplayData.bodyIndex) return;
            currentDisplayData = displayData;
            rebuildPending = true;
        }

        private void LateUpdate()
        {
            if (!rebuildPending) return;
            rebuildPending = false;
            Rebuild();
        }

        private void DestroyRows()
        {
            foreach (Row row in rows) row.Dispose();
            rows.Clear();
        }

        internal static string Localize(string token) => string.IsNullOrEmpty(token) ? "" : Language.GetString(token);

        // A uGUI object under parent; its components are added once it is there, so they wake (or not) as their parent is
        internal static GameObject NewChild(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            foreach (Type type in components) go.AddComponent(type);
            return go;
        }

        public partial struct DisplayData
        {
            public UserProfile userProfile;
            public BodyIndex bodyIndex;
        }

        // A row of choices for one loadout slot: a button per choice, the chosen one shown green
        public partial class Row
        {
            private readonly LoadoutPanelController owner;
            private readonly GameObject rowObject;
            private readonly string title;
            private readonly Func<Loadout.BodyLoadoutManager, uint> getChoice;
            private readonly Action<Loadout.BodyLoadoutManager, uint> setChoice;
            private readonly List<Button> buttons = new List<Button>();

            private Row(LoadoutPanelController owner, string title, Func<Loadout.BodyLoadoutManager, uint> getChoice, Action<Loadout.BodyLoadoutManager, uint> setChoice)
            {
                this.owner = owner;
                this.title = title;
                this.getChoice = getChoice;
                this.setChoice = setChoice;
                rowObject = NewChild("Row (" + title + ")", owner.transform);
                NewChild("SlotLabel", rowObject.transform, typeof(HGTextMeshProUGUI)).GetComponent<HGTextMeshProUGUI>().text = title;
            }

            public static Row FromSkillSlot(LoadoutPanelController owner, BodyIndex bodyIndex, int skillSlotIndex, GenericSkill skillSlot)
            {
                SkillFamily family = skillSlot.skillFamily;
                uint defaultVariant = family != null ? family.defaultVariantIndex : 0u;
                var row = new Row(owner, SlotTitle(skillSlot),
                    manager => manager.GetSkillVariant(bodyIndex, skillSlotIndex, defaultVariant),
                    (manager, variant) => manager.SetSkillVariant(bodyIndex, skillSlotIndex, variant));
                foreach (SkillFamily.Variant variant in family?.variants ?? new SkillFamily.Variant[0])
                    row.AddChoice(variant.skillDef?.icon, Localize(variant.skillDef?.skillNameToken));
                row.UpdateHighlight(defaultVariant);
                return row;
            }

            public static Row FromSkin(LoadoutPanelController owner, BodyIndex bodyIndex)
            {
                var row = new Row(owner, "Skin", manager => manager.GetSkinIndex(bodyIndex), (manager, skin) => manager.SetSkinIndex(bodyIndex, skin));
                foreach (SkinDef skin in SkinCatalog.GetBodySkinDefs(bodyIndex) ?? new SkinDef[0])
                    row.AddChoice(skin.icon, Localize(skin.nameToken));
                row.UpdateHighlight(0u);
                return row;
            }

            private static string SlotTitle(GenericSkill skillSlot)
            {
                SkillLocator locator = skillSlot.GetComponent<SkillLocator>();
                if (locator == null) return "Misc";
                if (skillSlot == locator.primary) return "Primary";
                if (skillSlot == locator.secondary) return "Secondary";
                if (skillSlot == locator.utility) return "Utility";
                if (skillSlot == locator.special) return "Special";
                return "Misc";
            }

            private void AddChoice(Sprite icon, string label)
            {
                uint index = (uint)buttons.Count;
                GameObject choice = NewChild("Choice (" + title + " " + index + ")", rowObject.transform, typeof(Image), typeof(Button));
                choice.GetComponent<Image>().sprite = icon;
                NewChild("Label", choice.transform, typeof(HGTextMeshProUGUI)).GetComponent<HGTextMeshProUGUI>().text = label;
                Button button = choice.GetComponent<Button>();
                button.interactable = owner.currentDisplayData.userProfile != null;
                button.onClick.AddListener(() => Choose(index));
                buttons.Add(button);
            }

            private void Choose(uint index)
            {
                UserProfile profile = owner.currentDisplayData.userProfile;
                if (profile == null) return;
                setChoice(profile.loadout.bodyLoadoutManager, index);
                UpdateHighlight(index);
                profile.OnLoadoutChanged();
            }

            private void UpdateHighlight(uint defaultChoice)
            {
                UserProfile profile = owner.currentDisplayData.userProfile;
                uint chosen = profile != null ? getChoice(profile.loadout.bodyLoadoutManager) : defaultChoice;
                for (int i = 0; i < buttons.Count; i++) buttons[i].GetComponent<Image>().color = i == chosen ? Color.green : Color.white;
            }

            internal void Dispose() => Object.DestroyImmediate(rowObject);
        }
    }

    public partial class PauseScreenController : global::UnityEngine.MonoBehaviour
    {
        internal static readonly List<PauseScreenController> instancesList = new List<PauseScreenController>();

        static PauseScreenController()
        {
            Engine.OnReset += instancesList.Clear;
        }

        private void OnDisable() => On.RoR2.UI.PauseScreenController.OnDisable_Chain((s) => s.OnDisableBody())(this);
        private void OnDisableBody() => instancesList.Remove(this);
        private void OnEnable() => On.RoR2.UI.PauseScreenController.OnEnable_Chain((s) => s.OnEnableBody())(this);
        private void OnEnableBody() => instancesList.Add(this);
    }

    public partial class TooltipProvider : global::UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Only the colors are kept; RoR2's TooltipProvider also holds title and body text and
        /// shows a tooltip when the pointer rests on its object.
        /// </summary>
        public Color bodyColor;
        public Color titleColor;
    }
}
