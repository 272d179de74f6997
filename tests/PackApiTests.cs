/*
 * Tests the calls a character pack makes to the framework besides survivor registration: its item,
 * equipment, projectile, effect, item display, colour grade, data store and per-frame hooks. Each
 * test either reads a MainPlugin registry filled when the pack loaded, or subscribes to a static
 * framework delegate and then drives the test game with StartRun, Frames or Do. Do takes command
 * lines and returns the report lines they printed, so many checks are string matches on that
 * output. Subscriptions are made inside each test, so a handler only sees calls made after it was
 * added.
 */
using System.Collections.Generic;
using System.Linq;
using Example.Pack;
using NS_ZenbeVex;
using RoR2;
using RoR2.Projectile;
using StandIn;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

namespace ZenbeVex.Tests
{
    // The calls a character pack makes besides RegisterCharacter (issue 13): the example's pack registers its
    // item, equipment, Ki Blasts, effect and item displays at load and listens on the framework's delegates
    public class PackApiTests : GameTest
    {
        /// <summary>
        /// Finds the framework's record for the pack's item by matching its itemDef. Single throws
        /// if the item was registered zero or several times, so a double registration fails every
        /// test that uses it.
        /// </summary>
        private static RegisteredItem WeightedClothing =>
            MainPlugin.s_customItemManager.AccessRegisteredItems().AccessArray().Single(item => item.itemDef == PackContent.WeightedClothing);

        /// <summary>
        /// Advances the host exactly count frames, which lets per-frame delegates be counted call
        /// by call.
        /// </summary>
        private void Frames(int count)
        {
            for (int i = 0; i < count; i++) Game.Host.Frame();
        }

        [Fact]
        public void RegisteredItemUpdateRunsEveryFrameWithTheBodysCountZeroIncluded()
        {
            StartRun();
            var counts = new List<int>();
            // Filters to the player's body so other bodies that may be updated do not add entries
            // to the list.
            WeightedClothing.OnCustomItemUpdate_Delegate += (body, count) => { if (body == Player) counts.Add(count); };

            Frames(5);
            // Five frames give five calls even before the item is owned, so the delegate runs with
            // count 0 rather than being skipped.
            Assert.Equal(new[] { 0, 0, 0, 0, 0 }, counts);

            Assert.Contains("  [pack] ZenbeBody(Clone) wears 2 Weighted Clothing", Do("give WeightedClothing 2"));
            // Cleared so only the frames after the give are compared; each should report the new
            // stack of 2.
            counts.Clear();
            Frames(5);
            Assert.Equal(new[] { 2, 2, 2, 2, 2 }, counts);
        }

        [Fact]
        public void RegisteredEquipmentRunsItsUseWhenTheSlotFires()
        {
            StartRun();
            // The bean is given and the player hurt first so a full heal can be seen as a change.
            Do("give SenzuBean", "hurt 50");
            Assert.True(Player.healthComponent.health < Player.maxHealth);

            // Q fires the equipment slot; the use restores health to exactly maxHealth and starts
            // the slot's cooldown.
            List<string> shown = Do("Q");

            Assert.Contains("  [pack] ZenbeBody(Clone) eats a Senzu Bean", shown);
            Assert.Equal(Player.maxHealth, Player.healthComponent.health);
            Assert.True(PlayerComponent<EquipmentSlot>().cooldownTimer > 0f);
        }

        [Fact]
        public void CreatedProjectilesHaveTheirGhostAndImpactEffectAndAreRegisteredAfterTheTitleMenu()
        {
            ProjectileRegistrationManager projectiles = MainPlugin.s_projectileRegistrationManager;
            // Both Ki Blasts created during load are registered in creation order by the time the
            // test starts, and none is left waiting.
            Assert.Equal(new[] { "ZenbeKiBlast", "VexKiBlast" }, projectiles.RegisteredProjectiles.Select(p => p.ProjectileName));
            Assert.Empty(projectiles.UnregisteredProjectiles);

            GameObject zenbe = RoR2.ContentManagement.ContentManager.projectilePrefabs.Single(p => p.name == "ZenbeKiBlast");
            GameObject ghost = zenbe.GetComponent<ProjectileController>().ghostPrefab;
            Assert.NotNull(ghost.GetComponent<ProjectileGhostController>());
            GameObject impact = zenbe.GetComponent<ProjectileImpactExplosion>().impactEffect;
            // The impact effect is in the EffectCatalog: looking its index up from the prefab and
            // back gives the same prefab.
            Assert.Equal(impact, EffectCatalog.GetEffectDef(EffectCatalog.FindEffectIndexFromPrefab(impact)).prefab);

            // Vex's hits a single target: the explosion is replaced
            GameObject vex = RoR2.ContentManagement.ContentManager.projectilePrefabs.Single(p => p.name == "VexKiBlast");
            // A single-target impact replaces the explosion component, and its impact effect still
            // carries an EffectComponent.
            Assert.Null(vex.GetComponent<ProjectileImpactExplosion>());
            Assert.NotNull(vex.GetComponent<ProjectileSingleTargetImpact>().impactEffect.GetComponent<EffectComponent>());
        }

        [Fact]
        public void ProjectileCreatedLateHasItsImpactIndexedAndWaitsForTheTitleMenuAndANameIsCreatedOnce()
        {
            ProjectileRegistrationManager projectiles = MainPlugin.s_projectileRegistrationManager;

            // Created after load, so the projectile stays in UnregisteredProjectiles until the
            // next title menu.
            GameObject late = PackContent.CreateKiBlast("LateKiBlast", false);
            EffectComponent impact = late.GetComponent<ProjectileImpactExplosion>().impactEffect.GetComponent<EffectComponent>();
            // Unlike the projectile, the impact effect is indexed at once, under the projectile's
            // name plus "_ImpactClone".
            Assert.NotEqual(EffectIndex.Invalid, impact.effectIndex);
            Assert.Equal(impact.effectIndex, EffectCatalog.FindEffectIndexFromName("LateKiBlast_ImpactClone"));
            Assert.Equal("LateKiBlast", projectiles.UnregisteredProjectiles.Single().ProjectileName);

            // Creating a name that already exists gives an object without a ghost prefab, so the
            // existing ZenbeKiBlast is not set up a second time.
            GameObject again = PackContent.CreateKiBlast("ZenbeKiBlast", false);
            Assert.Null(again.GetComponent<ProjectileController>().ghostPrefab);

            // Loading the title menu and one frame registers the waiting projectile after the two
            // load-time ones.
            Scenes.LoadTitleMenu();
            Frames(1);
            Assert.Equal(new[] { "ZenbeKiBlast", "VexKiBlast", "LateKiBlast" }, projectiles.RegisteredProjectiles.Select(p => p.ProjectileName));
        }

        [Fact]
        public void RegisteredEffectHasNetworkIdentityEffectComponentAndDestroyOnTimer()
        {
            // The Senzu effect registered by the pack carries a NetworkIdentity, an
            // EffectComponent that positions at the referenced transform, and a 1.5 s
            // DestroyOnTimer.
            GameObject effect = PackContent.SenzuEffect;

            Assert.NotNull(effect.GetComponent<NetworkIdentity>());
            Assert.True(effect.GetComponent<EffectComponent>().positionAtReferencedTransform);
            Assert.Equal(1.5f, effect.GetComponent<DestroyOnTimer>().duration);
            Assert.Equal(effect, EffectCatalog.GetEffectDef(EffectCatalog.FindEffectIndexFromPrefab(effect)).prefab);
        }

        [Fact]
        public void EffectRegisteredWithoutDurationGetsNoTimerAndItsComponentsAreNotAddedTwice()
        {
            // Parented under the engine's asset root so it is treated like a loaded prefab rather
            // than a scene object.
            var effect = new GameObject("LateEffect");
            effect.transform.SetParent(Engine.AssetRoot, false);

            // Called without a duration, registration adds no DestroyOnTimer.
            MainPlugin.RegisterEffectPrefab(effect, true, false);
            Assert.Null(effect.GetComponent<DestroyOnTimer>());

            // Registering again with other flags and a 2 s duration keeps one NetworkIdentity and
            // one EffectComponent, updates the component's flag and only now adds the timer.
            MainPlugin.RegisterEffectPrefab(effect, false, false, 2f);
            Assert.Single(effect.GetComponents<NetworkIdentity>());
            Assert.False(effect.GetComponents<EffectComponent>().Single().parentToReferencedTransform);
            Assert.Equal(2f, effect.GetComponent<DestroyOnTimer>().duration);
        }

        [Fact]
        public void ATimerGivenItsMaxTimeAfterConstructionRunsAndElapses()
        {
            bool elapsed = false;
            // The max time is set after construction rather than passed to the constructor;
            // Restart then starts the countdown from it.
            var timer = new NS_ZenbeVex.Timer(() => elapsed = true);

            timer.SetMaxTime(1f);
            timer.Restart();
            // Two updates of 0.5 s reach the 1 s max: the timer still runs after the first and
            // fires the callback on the second.
            timer.Update(0.5f);
            Assert.True(timer.IsRunning());
            timer.Update(0.5f);

            Assert.True(elapsed);
            Assert.True(timer.HasElapsed());
        }

        [Fact]
        public void VoiceSoundsArePostedOnlyWhileVoicesAreEnabled()
        {
            StartRun();
            Do("give SenzuBean", "hurt 50");
            // Voices are switched off after the run starts, so the equipment use below must check
            // the setting when it plays rather than at load.
            MainPlugin.Config_CharacterVoiceEnabled.Value = false;

            List<string> shown = Do("Q");
            Assert.Contains("  [pack] ZenbeBody(Clone) eats a Senzu Bean", shown);
            Assert.DoesNotContain("  [sound] prepare_move_1", shown);
            // While disabled, PlayVoiceSoundEvent posts nothing and returns 0 as its playing id.
            Assert.Equal(0u, MainPlugin.PlayVoiceSoundEvent(Player.gameObject, BaseSounds.prepare_move_0));

            MainPlugin.Config_CharacterVoiceEnabled.Value = true;
            uint playing = MainPlugin.PlayVoiceSoundEvent(Player.gameObject, BaseSounds.prepare_move_0);
            // Once enabled the returned id matches a posted event for the same sound and game
            // object.
            Assert.Contains(AkSoundEngine.Posted, p => p.playingId == playing && p.eventId == BaseSounds.prepare_move_0 && p.gameObject == Player.gameObject);
        }

        [Fact]
        public void ItemDisplaySetupGivesThePacksModelTheJetpackAndBfgDisplays()
        {
            StartRun();
            CharacterModel model = Player.GetComponent<ModelLocator>().modelBaseTransform.GetComponentInChildren<CharacterModel>();

            // The pack adds no item rules, only equipment rules; the two groups are compared in
            // order with their follower prefab and the bone each attaches to.
            Assert.Empty(model.itemDisplayRuleSet.namedItemRuleGroups);
            ItemDisplayRule[] rules = model.itemDisplayRuleSet.namedEquipmentRuleGroups.Select(g => g.displayRuleGroup.rules.Single()).ToArray();
            Assert.Equal(new[] { "Jetpack", "BFG" }, model.itemDisplayRuleSet.namedEquipmentRuleGroups.Select(g => g.name));
            Assert.Equal(new[] { "DisplayBugWings", "DisplayBFG" }, rules.Select(r => r.followerPrefab.name));
            Assert.Equal(new[] { "Character1_Spine2", "Character1_LeftShoulder" }, rules.Select(r => r.childName));
        }

        [Fact]
        public void ColourGradeSetsHueSaturationAndDistortionAndTogglesTheCameraLayer()
        {
            StartRun();
            // The scene camera's post-process layer is the one the colour grade switches off and
            // on.
            PostProcessLayer camera = CameraRigController.readOnlyInstancesList.Single().sceneCam.GetComponent<PostProcessLayer>();
            var fx = new GameObject("Tint");
            var profile = ScriptableObject.CreateInstance<PostProcessProfile>();
            profile.AddSettings<ColorGrading>();
            profile.AddSettings<LensDistortion>();
            fx.AddComponent<PostProcessVolume>().sharedProfile = profile;

            // Begin disables the camera layer; Apply sets hue shift, saturation and lens
            // distortion, and only Tick re-enables the layer.
            FullscreenColorGrade.Begin(fx);
            Assert.False(camera.enabled);
            FullscreenColorGrade.Apply(fx, 40f, -25f, 15f, 1f);
            FullscreenColorGrade.Tick();
            Assert.True(camera.enabled);
            Assert.Equal(40f, camera.GetSettings<ColorGrading>().hueShift.value);
            Assert.Equal(-25f, camera.GetSettings<ColorGrading>().saturation.value);
            Assert.Equal(15f, camera.GetSettings<LensDistortion>().intensity.value);

            // End returns hue shift and distortion to 0 on the camera's settings.
            FullscreenColorGrade.End();
            Assert.Equal(0f, camera.GetSettings<ColorGrading>().hueShift.value);
            Assert.Equal(0f, camera.GetSettings<LensDistortion>().intensity.value);
        }

        [Fact]
        public void DataStoreValueIsReadBackAndSurvivesTheBodysRespawn()
        {
            StartRun();
            CharacterBody first = Player;
            CustomDataHandler store = CustomDataHandler.GetForBody(first);
            // Set takes both ints and strings, and SetIntValue writes a value that Get<int> reads
            // back.
            store.Set("beans", 3);
            store.Set("rival", "Vex");
            store.SetIntValue("training", 7);
            Assert.Equal(3, store.Get<int>("beans"));

            // Moving to the next stage respawns the player as a new body; the store found for that
            // body still holds all three values.
            Do("stage", "wait 1");

            Assert.NotEqual(first, Player);
            CustomDataHandler respawned = CustomDataHandler.GetForBody(Player);
            Assert.Equal(3, respawned.Get<int>("beans"));
            Assert.Equal("Vex", respawned.Get<string>("rival"));
            Assert.Equal(7, respawned.Get<int>("training"));
            // Get with a default returns that default for a key that was never set.
            Assert.Equal(-1, respawned.Get("missing", -1));
        }

        [Fact]
        public void DataStoreIsEachPlayersOwnAndMonstersHaveNone()
        {
            StartRun();
            Do("player2 Vex", "spawn");
            CustomDataHandler.GetForBody(Player).Set("beans", 3);

            // The second player's store is separate: a key set only on player one reads back as 0
            // there.
            Assert.Equal(0, CustomDataHandler.GetForBody(Example.Game.PlayerBody(1)).Get<int>("beans"));
            // Monsters get no store at all, so GetForBody returns null for the enemy.
            Assert.Null(CustomDataHandler.GetForBody(Example.Game.Enemies().Single()));
        }

        [Fact]
        public void UpdateActionRunsEveryFrameAndStaticResetsRunAtTheRunsStart()
        {
            int updates = 0, resets = 0;
            MainPlugin.s_updateAction += () => updates++;
            MainPlugin.s_delegate_ResetStaticCharacterValues += () => resets++;

            // Five frames call the update action five times, with no run started.
            Frames(5);
            Assert.Equal(5, updates);
            // Lobby selection does not trigger the static reset; starting the run does.
            Do("lobby", "select Zenbe");
            Assert.Equal(0, resets);

            Do("start");
            Assert.NotEqual(0, resets);
        }

        [Fact]
        public void ForceAddComponentsRunsForTheTitleMenusSurvivorsAndAnInvadingBoss()
        {
            // The title menu already ran the component hook for both pack survivors before this
            // test began.
            Assert.Contains("  [pack] ZenbeBody has the framework's components", StartOutput);
            Assert.Contains("  [pack] VexBody has the framework's components", StartOutput);
            StartRun();
            var bodies = new List<GameObject>();
            // Both components are already on the body when the delegate runs, so subscribers can
            // use them.
            MainPlugin.s_delegate_ForceAddComponents += body =>
            {
                Assert.NotNull(body.GetComponent<CustomItemHandler>());
                Assert.NotNull(body.GetComponent<NetworkHandler>());
                bodies.Add(body);
            };

            Do("invade");

            CharacterBody invader = Example.Game.Enemies().Single();
            // Only the invading boss is reported after the handler was added.
            Assert.Equal(new[] { invader.gameObject }, bodies);
        }

        [Fact]
        public void HudAndEnemyDelegatesRunAtTheHudsSetupAndOnThePlayersHitsAndKill()
        {
            var clusters = new List<string>();
            // The HUD hook receives the bottom-left and bottom-right clusters and the bar roots,
            // recorded by name in that order.
            UIManager.s_delegate_AddAdditionalHUDUIElements += (left, right, bars) => clusters.AddRange(new[] { left.name, right.name, bars.name });
            var hits = new List<(GameObject attacker, float maxHealth)>();
            var kills = new List<(GameObject attacker, float maxHealth)>();
            NetworkHandler.s_onEnemyDamaged_Delegate += (attacker, damage, maxHealth) => hits.Add((attacker, maxHealth));
            NetworkHandler.s_onEnemyKilled_Delegate += (attacker, maxHealth) => kills.Add((attacker, maxHealth));

            // The run is started here rather than with StartRun so the HUD hook, subscribed above,
            // sees the HUD being built.
            Assert.Contains("  [ui] ScouterText: Scouter: no reading", Do("lobby", "select Zenbe", "start", "wait 2"));
            Assert.Equal(new[] { "BottomLeftCluster", "BottomRightCluster", "BarRoots" }, clusters);

            // The hurt command adds no hit, so the damage delegate reports only the player's
            // attacks on the enemy.
            Do("spawn", "hurt 10");
            Assert.Empty(hits);

            Do("hold Mouse0 2");
            Assert.NotEmpty(hits);
            // Each hit and the single kill report the player as attacker and the enemy's max
            // health of 80.
            Assert.All(hits, hit => Assert.Equal((Player.gameObject, 80f), hit));
            Assert.Equal(new[] { (Player.gameObject, 80f) }, kills);
        }
    }
}
