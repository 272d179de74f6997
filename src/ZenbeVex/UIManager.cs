/*
 * Keeps one shared UIManager that builds and drives the mod's HUD and character-select UI
 * elements. Init hooks the health bar's Start. When the root health bar starts, SetupHUD clears
 * the HUD list and clones each HUD prefab under the bottom-left, bottom-right or bar-root
 * transforms. It wraps each clone in its UI_Element subclass, registers it, and then lets the
 * static delegates add more elements and signal completion. Clones start inactive, so an element
 * appears only after its own Init succeeds, and DrawAllUIElements draws only initialized entries
 * of both lists.
 */
using JetBrains.Annotations;
using R2API;
using RoR2.UI;
using System;
using UnityEngine;
using UnityEngine.UI;
using static R2API.RecalculateStatsAPI;

namespace NS_ZenbeVex
{
    public class UIManager
    {
        /// <summary>
        /// Creates the instance lazily on the first call and returns a reference to the static
        /// field itself, so a caller can replace the shared instance through it.
        /// </summary>
        public static ref UIManager Get()
        {
            if (s_instance == null) { s_instance = new UIManager(); }
            return ref s_instance;
        }

        public void Init()
        {
            // Each call to Init adds another subscription to the Start hook.
            On.RoR2.UI.HealthBar.Start += Start_HealthBar_Hook;
        }

        private void Start_HealthBar_Hook(On.RoR2.UI.HealthBar.orig_Start orig, HealthBar self)
        {
            // The original Start runs first so the health bar is fully set up before the HUD
            // hierarchy is searched.
            orig(self);

            // Only the health bar whose transform is named HealthbarRoot triggers the build; any
            // other health bar returns after its original Start.
            if (self.transform.name != "HealthbarRoot") //Not always needed, but for now, we can only initialize the UI elements from this point
            {
                return;
            }

            SetupHUD(self.transform);
            // The icon prefab is read from the first ItemInventoryDisplay found under the same
            // root, after the HUD elements are built.
            m_itemIconPrefab = self.transform.root.GetComponentInChildren<ItemInventoryDisplay>().itemIconPrefab;
        }

        private void SetupHUD([NotNull] Transform selfTransform)
        {
            MainPlugin.DebugLog("UIManager::SetupHud()");

            Transform bottomLeftCluster_Transform = MainPlugin.FindTransformRecursive(selfTransform.root, "BottomLeftCluster");
            Transform bottomRightCluster_Transform = MainPlugin.FindTransformRecursive(selfTransform.root, "BottomRightCluster");
            // BarRoots is searched only inside the bottom-left cluster, so the Ki bar clone lands
            // among the existing bars.
            Transform barRoots_Transform = MainPlugin.FindTransformRecursive(bottomLeftCluster_Transform, "BarRoots");

            // A GraphicRaycaster lets graphics under the bottom-left cluster receive pointer
            // events, such as the EventTrigger entries that UI_Element.SetupTooltip adds.
            bottomLeftCluster_Transform.gameObject.AddComponent<GraphicRaycaster>();

            // Clearing first means a repeated HUD build replaces the list instead of appending a
            // second set of elements.
            m_HUDUIElements.RemoveAllElements();

            //Add all HUD Elements Here
            UI_Element uiElement;

            // Each element wraps an inactive clone; LEFT tilts it -6 degrees around Y and RIGHT
            // +6, per GetHUDSkewVector3.
            uiElement = new UI_KiBar(CreateUIElement(barRoots_Transform, BaseAssets.KiBarUIGO, EHUDSkew.LEFT));
            AddHUDUIElement(uiElement);

            uiElement = new UI_Zenkai(CreateUIElement(bottomLeftCluster_Transform, BaseAssets.ZenkaiUIGO, EHUDSkew.LEFT));
            AddHUDUIElement(uiElement);

            uiElement = new UI_TransformationDisplay(CreateUIElement(bottomRightCluster_Transform, BaseAssets.TransformationDisplayUIGO, EHUDSkew.RIGHT));
            AddHUDUIElement(uiElement);

            uiElement = new UI_DuoSkill(CreateUIElement(bottomRightCluster_Transform, BaseAssets.DuoSkillUIGO, EHUDSkew.RIGHT));
            AddHUDUIElement(uiElement);

            // Handlers on this delegate run after the four built-in elements are registered and
            // receive the same three parent transforms; s_onSetupHUDEnd fires last.
            s_delegate_AddAdditionalHUDUIElements?.Invoke(bottomLeftCluster_Transform, bottomRightCluster_Transform, barRoots_Transform);
            s_onSetupHUDEnd?.Invoke();
        }
        public delegate void AddAdditionalHUDUIElementsDelegate(Transform bottomLeftCluster_Transform, Transform bottomRightCluster_Transform, Transform barRoots_Transform);
        public static AddAdditionalHUDUIElementsDelegate s_delegate_AddAdditionalHUDUIElements;
        public static Action s_onSetupHUDEnd;

        public void SetupCharacterSelectMenu(GameObject characterSelectPanelGO)
        {
            MainPlugin.DebugLog("UIManager::SetupCharacterSelectMenu()");
            // Rebuilding the menu drops the previous character-select elements first, so only the
            // newest menu is drawn.
            m_characterSelectUIElements.RemoveAllElements();

            //Add all CharacterSelect Elements Here
            UI_Element uiElement;

            // The menu clone stays inactive and is skipped by DrawAllUIElements until
            // UI_TransformationsMenu.Init succeeds.
            uiElement = new UI_TransformationsMenu(CreateUIElement(characterSelectPanelGO.transform, BaseAssets.TransformationMenuUIGO, EHUDSkew.LEFT));
            AddCharacterSelectUIElement(uiElement);
        }
        public void AddCharacterSelectUIElement(in UI_Element uiElement)
        {
            m_characterSelectUIElements.AddElement(uiElement);
        }
        public void AddHUDUIElement(in UI_Element uiElement)
        {
            // Only HUD elements get this fitter; character-select elements are added without one.
            uiElement.GetUIGO().AddComponent<AspectRatioFitter>().aspectMode = AspectRatioFitter.AspectMode.WidthControlsHeight; //So it does not change sizes when the UI is rescaled appropriately
            m_HUDUIElements.AddElement(uiElement);
        }
        public ref UI_Element FindHUDUIElement(string searchNameID)
        {
            // Names are compared with GetNameID, which is the element's runtime class name, so the
            // key is e.g. "UI_KiBar"; the first match wins.
            int foundIndex = m_HUDUIElements.FindFirstElementIndex(x => x.GetNameID() == searchNameID);
            if (foundIndex != -1) { return ref m_HUDUIElements.AccessElement(foundIndex); }
            MainPlugin.DebugLog("FindHUDUIElement() Failed : searchNameID = " + searchNameID + " | Count: " + m_HUDUIElements.GetCount().ToString("n0"));
            // On a miss it logs and returns a reference to element 0, which after SetupHUD is the
            // UI_KiBar.
            return ref m_HUDUIElements.AccessElement(0);
        }
        public ref UI_Element FindCharacterSelectUIElement(string searchNameID)
        {
            int foundIndex = m_characterSelectUIElements.FindFirstElementIndex(x => x.GetNameID() == searchNameID);
            if (foundIndex != -1) { return ref m_characterSelectUIElements.AccessElement(foundIndex); }
            MainPlugin.DebugLog("FindCharacterSelectUIElement() Failed : searchNameID = " + searchNameID + " | Count: " + m_characterSelectUIElements.GetCount().ToString("n0"));
            // Uses the same fallback to element 0 as the HUD search.
            return ref m_characterSelectUIElements.AccessElement(0);
        }
        public void RefreshAllTutorialUI()
        {
            // Applies the current tutorial setting to every non-null HUD element; character-select
            // elements are not refreshed here.
            for (int i = 0; i < m_HUDUIElements.GetCount(); i++)
            {
                if(m_HUDUIElements.AccessElement(i) != null) { m_HUDUIElements.AccessElement(i).RefreshTutorialUI(); }
            }
        }
        public static GameObject CreateUIElement(Transform parentTransform, GameObject uiGO, EHUDSkew hudSkew)
        {
            // The clone name gets the current HUD element count as its suffix, e.g. "_3" with
            // three registered. The HUD count is used even for character-select clones, and "n0"
            // groups digits by culture.
            GameObject newUIGO = PrefabAPI.InstantiateClone(uiGO, uiGO.name + "_" + Get().m_HUDUIElements.GetCount().ToString("n0"));
            newUIGO.transform.SetParent(parentTransform);
            // Zeroing the world position and then the local position leaves the clone at its
            // parent's origin.
            newUIGO.transform.position = new Vector3(0, 0, 0);
            newUIGO.transform.localPosition = new Vector3(0, 0, 0);
            newUIGO.transform.rotation = Quaternion.Euler(GetHUDSkewVector3(hudSkew));
            // Clones start hidden; InternalInit activates them only after validation passes.
            newUIGO.SetActive(false);
            return newUIGO;
        }
        public void DrawAllUIElements()
        {
            for (int i = 0; i < m_HUDUIElements.GetCount(); i++)
            {
                if (m_HUDUIElements.AccessElement(i) != null && m_HUDUIElements.AccessElement(i).IsInit())
                {
                    // Visibility follows MainPlugin.ShowInGameUI on every call, so toggling it
                    // takes effect on the next draw without a rebuild.
                    m_HUDUIElements.AccessElement(i).GetUIGO().SetActive(MainPlugin.ShowInGameUI);
                    m_HUDUIElements.AccessElement(i).DrawElement();
                }
            }
            for (int i = 0; i < m_characterSelectUIElements.GetCount(); i++)
            {
                if (m_characterSelectUIElements.AccessElement(i) != null && m_characterSelectUIElements.AccessElement(i).IsInit())
                {
                    // Character-select elements are drawn without the ShowInGameUI toggle.
                    m_characterSelectUIElements.AccessElement(i).DrawElement();
                }
            }
        }

        public static Vector3 GetHUDSkewVector3(EHUDSkew eHUD_Skew)
        {
            // Returns Euler angles: LEFT gives -6 degrees around Y, RIGHT gives +6, and any other
            // value gives no rotation.
            switch (eHUD_Skew)
            {
                case EHUDSkew.LEFT:
                    return new Vector3(0, -6, 0);
                case EHUDSkew.RIGHT:
                    return new Vector3(0, 6, 0);
                default:
                    return new Vector3(0, 0, 0);
            }
        }

        //No need for static per-child-class "s_instance", since this is a singleton-like class
        private static UIManager s_instance = null;

        /// <summary>
        /// HUD elements are rebuilt by SetupHUD and drawn by DrawAllUIElements; the second list
        /// holds the character-select elements.
        /// </summary>
        private DynamicArray<UI_Element> m_HUDUIElements = new DynamicArray<UI_Element>();
        private DynamicArray<UI_Element> m_characterSelectUIElements = new DynamicArray<UI_Element>();

        public GameObject m_itemIconPrefab;
    }
}
