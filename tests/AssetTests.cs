/*
 * Checks that the mod's assets load and that loading failures are logged rather than thrown. It
 * reads every public static field of BaseAssets by reflection, drives a lobby and a run through
 * the GameTest helpers Do and StartRun, then finds HUD widgets through UIManager and spawned
 * objects through Engine.AllGameObjects. Failures are judged by the level and text of the entries
 * in Debug.Logged. Effect spawning is tested by turning NetworkServer.active off, so the handler
 * takes the receiving client's path.
 */
using System.Linq;
using System.Reflection;
using NS_ZenbeVex;
using RoR2;
using RoR2.UI;
using StandIn;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

namespace ZenbeVex.Tests
{
    // Issue 5: the embedded asset bundle and sound bank, the HUD built from them, effects found by name
    public class AssetTests : GameTest
    {
        /// <summary>
        /// Name ids in the order the widgets are compared in below; the tests read widgets[0] as
        /// the ki bar, so "UI_KiBar" must stay first.
        /// </summary>
        private static readonly string[] HudWidgets = { "UI_KiBar", "UI_Zenkai", "UI_TransformationDisplay", "UI_DuoSkill" };

        [Fact]
        public void StartLoadsEveryBaseAssetsFieldAndTheSoundBank()
        {
            FieldInfo[] fields = typeof(BaseAssets).GetFields(BindingFlags.Public | BindingFlags.Static);

            // A lower bound on the field count, so the Assert.All below cannot pass over an empty
            // or shrunken field list.
            Assert.True(fields.Length > 185);
            Assert.All(fields, field => Assert.True(field.GetValue(null) is Object asset && asset != null, field.Name + " is not loaded"));
            // LoadBankMemoryCopy lists a bank id only once, so this means exactly one distinct
            // sound bank was read.
            Assert.Single(AkSoundEngine.LoadedBanks);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void HudStartCreatesTheWidgetsThatValidateOnceTheBodyBindsThem()
        {
            Do("lobby", "select Zenbe", "start");
            UI_Element[] widgets = HudWidgets.Select(name => UIManager.Get().FindHUDUIElement(name)).ToArray();

            Assert.Equal(HudWidgets, widgets.Select(w => w.GetNameID()));
            Assert.Equal("BarRoots", widgets[0].GetUIGO().transform.parent.name);
            // Before the body binds them, every widget exists but is neither initialised nor
            // active.
            Assert.All(widgets, w => Assert.False(w.IsInit() || w.GetUIGO().activeSelf));

            Do("wait 2");

            Assert.All(widgets, w => Assert.True(w.ValidateElement() && w.IsInit() && w.GetUIGO().activeSelf, w.GetNameID()));
            // The ki text shows a full bar of 100 out of 100 once the body is bound.
            Assert.Equal("100 / 100", MainPlugin.FindTransformRecursive(widgets[0].GetUIGO().transform, "KiText").GetComponent<Text>().text);
        }

        [Fact]
        public void HealthBarsOtherThanTheHudRootMakeNoWidgets()
        {
            StartRun();
            UI_Element kiBar = UIManager.Get().FindHUDUIElement("UI_KiBar");
            Transform hud = Engine.AllGameObjects().Single(go => go.name == "HealthbarRoot").transform.root;

            // A second HealthBar under the same HUD root; after a few frames the ki bar must be
            // the same element and only one KiBarUIGO instance may be active, so the extra bar
            // built no widgets of its own.
            var bossBar = new GameObject("BossHealthbar");
            bossBar.transform.SetParent(hud, false);
            bossBar.AddComponent<HealthBar>();
            Do("wait 0.1");

            Assert.Same(kiBar, UIManager.Get().FindHUDUIElement("UI_KiBar"));
            Assert.Single(Engine.AllGameObjects(), go => go.name.StartsWith("KiBarUIGO") && go.activeInHierarchy);
        }

        [Fact]
        public void SpawnFXNetworkedSpawnsTheNamedEffectOnTheReceivingSide()
        {
            StartRun();
            Vector3 at = new Vector3(1f, 2f, 3f);
            // Off while the call runs so it takes the client path. The finally restores host mode
            // even if the call throws.
            NetworkServer.active = false; // the client that receives the effect
            try
            {
                PlayerComponent<NetworkHandler>().SpawnFXNetworked(BaseAssets.KiChargeFX, at, Quaternion.identity, 5f, -1f, true);
            }
            finally
            {
                NetworkServer.active = true;
            }

            // The spawned object carries the prefab's name followed by "(Clone)".
            GameObject spawned = Assert.Single(Engine.AllGameObjects(), go => go.name == "KiChargeFX(Clone)");
            Assert.Equal(at, spawned.transform.position);
        }

        [Fact]
        public void AssetFinderFindsTheGamesEffectsByNameAndReportsAnUnknownName()
        {
            MainPlugin.DEBUG_MODE = true;

            Assert.Same(BaseAssets.KiBarUIGO, AssetFinder.FindAsset("KiBarUIGO").assetGO);
            // An effect from the game's own resources resolves to the same prefab that
            // LegacyResourcesAPI loads by its path.
            Assert.Same(LegacyResourcesAPI.Load<GameObject>("Prefabs/Effects/FeatherEffect"), AssetFinder.FindAsset("FeatherEffect").assetGO);
            Assert.Null(AssetFinder.FindAsset("NoSuchFX").assetGO);
            Assert.Contains(Debug.Logged, log => log.message.Contains("NoSuchFX not found"));
        }

        [Fact]
        public void MissingResourceOrAssetIsReportedNotThrown()
        {
            MainPlugin.DEBUG_MODE = true;
            AssetBundle bundle = null;
            Sprite sprite = null;

            // The five calls cover an unknown bundle name, a sound bank read as a bundle, an
            // unknown bank, a name missing from the bundle, and a null bundle. Each one must leave
            // its ref argument null and log a report.
            AssetLoader.LoadAssetBundle("ZenbeVex.no_such_bundle", ref bundle);
            AssetLoader.LoadAssetBundle("ZenbeVex.base_soundbank.bnk", ref bundle);
            AssetLoader.LoadSoundBank("ZenbeVex.no_such_bank.bnk");
            AssetLoader.LoadAsset(ref sprite, "KiBarUIGO", BaseAssets.LocalAssetBundle);
            AssetLoader.LoadAsset(ref sprite, "Black", null);

            Assert.Null(bundle);
            Assert.Null(sprite);
            // Only Warning and Error entries are kept, so a report logged at plain Log level would
            // fail these checks.
            string[] reports = Debug.Logged.Where(log => log.level != "Log").Select(log => log.message).ToArray();
            Assert.Contains(reports, m => m.Contains("no_such_bundle not found"));
            Assert.Contains(reports, m => m.Contains("base_soundbank.bnk is not an AssetBundle"));
            Assert.Contains(reports, m => m.Contains("no_such_bank.bnk not found"));
            Assert.Contains(reports, m => m.Contains("KiBarUIGO not found"));
            Assert.Contains(reports, m => m.Contains("no AssetBundle to load Black"));
        }
    }
}
