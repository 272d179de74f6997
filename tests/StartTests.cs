/*
 * Checks what the plugin sets up at start and on the title menu: config defaults and the saved
 * config file, the loaded transformation bank, the F1 tutorial toggle with its pop-up, and the
 * handler components added to survivor bodies.
 */
using System.IO;
using System.Linq;
using Example;
using NS_ZenbeVex;
using RoR2.ContentManagement;
using StandIn;
using UnityEngine;
using Xunit;

namespace ZenbeVex.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void AwakeBindsConfigDefaultsAndLoadsTheTransformationBank()
        {
            // Start reported no engine errors; the key and Zenkai defaults are bound, and the bank
            // holds 27 transformations at indexes 0 to 26 with nothing at 27.
            Assert.Empty(Engine.Errors);
            Assert.Equal(KeyCode.C, MainPlugin.Config_TransformKey.Value);
            Assert.Equal(0.1f, MainPlugin.Config_ZenkaiMult.Value);
            for (int i = 0; i < 27; i++) Assert.NotNull(TransformationBank.GetLoadedTransformation(i));
            Assert.Null(TransformationBank.GetLoadedTransformation(27));
        }

        [Fact]
        public void ConfigFileHoldsTheEntriesAndAnEditedValueIsReadOnTheNextStart()
        {
            string cfg = File.ReadAllText(Game.Host.ConfigFilePath);
            // 24 lines contain " = ", one per config entry written at start.
            Assert.Equal(24, cfg.Split('\n').Count(line => line.Contains(" = ")));
            Assert.Contains("Transform Key = C", cfg);

            // The edited file is read by a new Game started on the same config directory, which
            // then binds G as the key.
            File.WriteAllText(Game.Host.ConfigFilePath, cfg.Replace("Transform Key = C", "Transform Key = G"));
            var restarted = new Game(Game.Host.ConfigDir);
            restarted.Start();

            Assert.Equal(KeyCode.G, MainPlugin.Config_TransformKey.Value);
        }

        [Fact]
        public void F1TogglesAndSavesTheTutorialsWithAPopUp()
        {
            // F1 turns tutorials off, shows a pop-up and writes the new value to the config file;
            // a second F1 turns them on again.
            string shown = string.Join("\n", Do("F1"));

            Assert.Contains("[screen] Tutorials Disabled", shown);
            Assert.False(MainPlugin.Config_EnableTutorial.Value);
            Assert.Contains("Enable Tutorial = False", File.ReadAllText(Game.Host.ConfigFilePath));

            Assert.Contains("[screen] Tutorials Enabled", string.Join("\n", Do("F1")));
            Assert.True(MainPlugin.Config_EnableTutorial.Value);
        }

        [Fact]
        public void PopUpFadesAwayAfterItsLifetime()
        {
            // After 5 s the pop-up is still drawn but fading (alpha below 1); 1 s later it is no
            // longer drawn.
            Do("F1", "wait 5");
            Assert.Contains(GUI.Drawn, text => text.text == "Tutorials Disabled" && text.alpha < 1f);

            Do("wait 1");
            Assert.DoesNotContain(GUI.Drawn, text => text.text == "Tutorials Disabled");
        }

        [Fact]
        public void TitleMenuGivesEverySurvivorBodyTheNetworkAndItemHandlers()
        {
            // Every survivor body, not only the pack's, gets both handlers.
            Assert.All(ContentManager.survivorDefs, survivor =>
            {
                Assert.NotNull(survivor.bodyPrefab.GetComponent<NetworkHandler>());
                Assert.NotNull(survivor.bodyPrefab.GetComponent<CustomItemHandler>());
            });
        }
    }
}
