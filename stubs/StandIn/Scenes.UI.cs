// The stand-in's scene loading for the game's menus and HUD (what RoR2's "title" and "lobby" scene assets
// and its HUD prefab hold), and the player's mouse on them. Not a game API: the driver's side.
//   LoadTitleMenu()           loads the "title" scene: a MainMenuController that enters its title screen at
//                             its first frame (BaseMainMenuScreen.OnEnter); the screen's button
//                             "GenericMenuButton (Singleplayer)" loads character select.
//   LoadCharacterSelect()     loads the "lobby" scene: the CharacterSelectController's canvas (a survivor icon
//                             per catalog survivor, "SurvivorInfoPanel, Active (Layer: Secondary)" with the
//                             header tabs "GenericMenuButton (Overview|Skills|Loadout)" and their panels, the
//                             LoadoutPanelController in the Loadout tab, "ReadyButton") and the mannequin diorama
//                             with one slot; their Awake/OnEnable run as the scene loads. A local player is
//                             added (Scenes.AddLocalPlayer) if there is none.
//   SelectSurvivor(name|def)  clicks the survivor's icon; the character select rebuilds at the next frame.
//   ChooseHeader(index)       clicks the character select's header tab (0 Overview, 1 Skills, 2 Loadout); the
//                             tab shows at the next LateUpdate, the loadout panel's rows the frame after.
//   ChooseSkin(index)         clicks the skin row's choice "Choice (Skin <index>)" (the Loadout tab showing).
//   Click(name)               clicks the active, interactable Button on a GameObject of that name, or at the
//                             end of that path ("TransformationListElement_1/Background"), the first in hierarchy order.
//   Pause(paused)             opens the pause screen (a PauseScreenController, enabled) or closes it
//                             (disabled and destroyed); its "GenericMenuButton (Resume)" closes it too.
//   CreateHud(targetBody)     adds the HUD to the current scene: HealthbarRoot (HealthBar showing the target
//                             body's health) under BottomLeftCluster/BarRoots, BottomRightCluster, and an
//                             ItemInventoryDisplay with its itemIconPrefab; HealthBar.Start runs at the next frame.
//   VisibleTexts()            "<GameObject>: <text>" for every non-empty uGUI/TMP text on screen, in hierarchy order.
//   SelectedSurvivor, PlayerReady  the character select's current survivor, and whether Ready was clicked.
// The Click-style methods give false when nothing on screen could take the click.
using System;
using System.Collections.Generic;
using System.Linq;
using RoR2;
using RoR2.SurvivorMannequins;
using RoR2.UI;
using RoR2.UI.MainMenu;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static partial class Scenes
    {
        public static void LoadTitleMenu()
        {
            SceneManager.LoadScene("title");
            GameObject root = UIParts.Root("MainMenu");
            GameObject titleScreen = UIParts.Child("TitleMenu", root.transform, typeof(BaseMainMenuScreen));
            titleScreen.SetActive(false);
            UIParts.MenuButton("Singleplayer", titleScreen.transform).onClick.AddListener(LoadCharacterSelect);
            root.AddComponent<MainMenuController>().titleMenuScreen = titleScreen.GetComponent<BaseMainMenuScreen>();
            root.SetActive(true);
        }

        public static void LoadCharacterSelect()
        {
            SceneManager.LoadScene("lobby");
            // The local player joins the lobby's server (and stays connected across scene loads)
            if (NetworkUser.readOnlyInstancesList.Count == 0) DontDestroyOnLoad(AddLocalPlayer().gameObject);

            GameObject dioramaRoot = new GameObject("MannequinDiorama");
            dioramaRoot.SetActive(false);
            var slot = new GameObject("MannequinSlot (0)");
            slot.transform.SetParent(dioramaRoot.transform, false);
            slot.AddComponent<SurvivorMannequinSlotController>();
            var diorama = dioramaRoot.AddComponent<SurvivorMannequinDioramaController>();

            GameObject root = UIParts.Root("CharacterSelectUI");
            Transform safeArea = UIParts.Child("SafeArea", root.transform).transform;
            Transform leftPanel = UIParts.Child("LeftHandPanel (Layer: Main)", safeArea).transform;
            Transform rightPanel = UIParts.Child("RightHandPanel", safeArea).transform;
            Transform infoPanel = UIParts.Child("SurvivorInfoPanel, Active (Layer: Secondary)", rightPanel).transform;
            GameObject header = UIParts.Child("SubheaderPanel (Overview, Skills, Loadout)", infoPanel, typeof(HGHeaderNavigationController));
            GameObject overview = UIParts.Child("OverviewPanel", infoPanel);
            GameObject skills = UIParts.Child("SkillsPanel", infoPanel);
            GameObject loadout = UIParts.Child("LoadoutPanel", infoPanel, typeof(LoadoutPanelController));
            header.GetComponent<HGHeaderNavigationController>().headers = new[]
            {
                new HGHeaderNavigationController.Header { headerButton = UIParts.MenuButton("Overview", header.transform), headerRoot = overview },
                new HGHeaderNavigationController.Header { headerButton = UIParts.MenuButton("Skills", header.transform), headerRoot = skills },
                new HGHeaderNavigationController.Header { headerButton = UIParts.MenuButton("Loadout", header.transform), headerRoot = loadout },
            };

            var csc = root.AddComponent<CharacterSelectController>();
            csc.survivorChoiceGrid = UIParts.Child("SurvivorChoiceGrid", leftPanel).transform;
            csc.survivorNameText = UIParts.Child("SurvivorName", infoPanel, typeof(HGTextMeshProUGUI)).GetComponent<TMP_Text>();
            csc.survivorDescriptionText = UIParts.Child("SurvivorDescription", overview.transform, typeof(HGTextMeshProUGUI)).GetComponent<TMP_Text>();
            csc.skillStrip = skills.transform;
            csc.loadoutPanelController = loadout.GetComponent<LoadoutPanelController>();
            csc.readyButton = UIParts.LabelledButton("ReadyButton", "Ready", UIParts.Child("ReadyPanel", safeArea).transform);
            csc.diorama = diorama;

            dioramaRoot.SetActive(true);
            root.SetActive(true);
        }

        public static bool SelectSurvivor(SurvivorDef survivorDef) => SelectSurvivor(survivorDef.cachedName);
        public static bool SelectSurvivor(string survivorName) => Click("SurvivorIcon (" + survivorName + ")");

        public static bool ChooseHeader(int headerIndex)
        {
            HGHeaderNavigationController header = OnScreen<HGHeaderNavigationController>().FirstOrDefault();
            return header != null && headerIndex >= 0 && headerIndex < header.headers.Length && header.headers[headerIndex].headerButton.Press();
        }

        public static bool ChooseSkin(int skinIndex) => Click("Choice (Skin " + skinIndex + ")");

        public static bool Click(string gameObjectName)
        {
            foreach (Button button in OnScreen<Button>())
                if (PathEndsWith(button.transform, gameObjectName.Split('/')) && button.Press()) return true;
            return false;
        }

        private static bool PathEndsWith(Transform t, string[] names)
        {
            for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.name != names[i]) return false;
            return true;
        }

        public static void Pause(bool paused)
        {
            if (!paused)
            {
                foreach (PauseScreenController screen in PauseScreenController.instancesList.ToArray()) Object.DestroyImmediate(screen.gameObject);
                return;
            }
            if (PauseScreenController.instancesList.Count > 0) return;
            GameObject root = UIParts.Root("PauseScreen");
            UIParts.MenuButton("Resume", root.transform).onClick.AddListener(() => Pause(false));
            root.AddComponent<PauseScreenController>();
            root.SetActive(true);
        }

        public static GameObject CreateHud(CharacterBody targetBody = null)
        {
            GameObject root = UIParts.Root("HUDSimple");
            Transform bottomLeft = UIParts.Child("BottomLeftCluster", root.transform).transform;
            Transform barRoots = UIParts.Child("BarRoots", bottomLeft).transform;
            GameObject healthbarRoot = UIParts.Child("HealthbarRoot", barRoots, typeof(HealthBar));
            UIParts.Child("ValueText", healthbarRoot.transform, typeof(HGTextMeshProUGUI));
            healthbarRoot.GetComponent<HealthBar>().source = targetBody != null ? targetBody.healthComponent : null;
            UIParts.Child("BottomRightCluster", root.transform);

            GameObject itemIcon = UIParts.Child("ItemIcon", Engine.AssetRoot, typeof(Image));
            Transform topCenter = UIParts.Child("TopCenterCluster", root.transform).transform;
            UIParts.Child("ItemInventoryDisplay", topCenter, typeof(ItemInventoryDisplay)).GetComponent<ItemInventoryDisplay>().itemIconPrefab = itemIcon;
            root.SetActive(true);
            return root;
        }

        public static List<string> VisibleTexts()
        {
            var texts = new List<string>();
            foreach (Component c in Engine.AllComponents())
            {
                string text = c is Text t && t.enabled ? t.text : c is TMP_Text tmp && tmp.enabled ? tmp.text : null;
                if (!string.IsNullOrWhiteSpace(text) && c.gameObject.activeInHierarchy) texts.Add(c.gameObject.name + ": " + text);
            }
            return texts;
        }

        public static SurvivorDef SelectedSurvivor => OnScreen<CharacterSelectController>().FirstOrDefault()?.CurrentSurvivorDef;
        public static bool PlayerReady => OnScreen<CharacterSelectController>().Any(csc => csc.isReady);

        // Enabled components of the type in the active part of the scene
        private static IEnumerable<T> OnScreen<T>() where T : Behaviour =>
            Engine.AllComponents().OfType<T>().Where(c => c.enabled && c.gameObject.activeInHierarchy);

        // Building blocks of uGUI scenes: roots built inactive and activated by the caller once complete (so
        // their components' Awake/OnEnable see the whole hierarchy)
        private static class UIParts
        {
            public static GameObject Root(string name)
            {
                var root = new GameObject(name, typeof(RectTransform));
                root.SetActive(false);
                return root;
            }

            public static GameObject Child(string name, Transform parent, params Type[] components) => LoadoutPanelController.NewChild(name, parent, components);

            public static Button LabelledButton(string name, string label, Transform parent)
            {
                GameObject go = Child(name, parent, typeof(Image), typeof(Button));
                Child("ButtonText", go.transform, typeof(HGTextMeshProUGUI)).GetComponent<TMP_Text>().text = label;
                return go.GetComponent<Button>();
            }

            public static Button MenuButton(string label, Transform parent) => LabelledButton("GenericMenuButton (" + label + ")", label, parent);
        }
    }
}
