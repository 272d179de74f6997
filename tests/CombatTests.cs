/*
 * Exercises the character's combat through the driver. SpawnEnemy hooks HealthComponent.TakeDamage
 * to record each hit the player deals, with its Time.time, then spawns the single enemy. The tests
 * press and hold keys through Do and Input.SetKey, then check the state machine's state, ki, enemy
 * health, buffs and the sound lines the driver prints. NetworkHandler is tested on the host, and
 * projectile destruction with a hand-built projectile whose explosion prefab sits under
 * Engine.AssetRoot.
 */
using System.Collections.Generic;
using System.Linq;
using NS_ZenbeVex;
using RoR2;
using RoR2.Projectile;
using StandIn;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace ZenbeVex.Tests
{
    public class CombatTests : GameTest
    {
        // The hits the player's attacks dealt (damage before crit and armor), with their time
        private readonly List<(DamageInfo info, float time)> m_hits = new List<(DamageInfo, float)>();

        private CharacterBody SpawnEnemy(float maxHealth = 0f)
        {
            // A new hook is added on every call, so calling SpawnEnemy twice in one test would
            // record each hit twice. orig runs after the hit is recorded, so the damage still
            // applies.
            On.RoR2.HealthComponent.TakeDamage += (orig, self, info) =>
            {
                if (info.attacker == Player.gameObject) m_hits.Add((info, Time.time));
                orig(self, info);
            };
            Do("spawn");
            CharacterBody enemy = Example.Game.Enemies().Single();
            // A maxHealth of 0 keeps the spawned enemy's own health. A large value such as 100000
            // keeps it alive through long beam and combo runs.
            if (maxHealth > 0f)
            {
                enemy.baseMaxHealth = maxHealth;
                enemy.RecalculateStats();
            }
            return enemy;
        }

        /// <summary>
        /// Read fresh on each access, so it reflects the ki at the moment of the assert.
        /// </summary>
        private float Ki => PlayerComponent<KiHandler>().GetCurrentKi();

        [Fact]
        public void TappingPrimaryLungesAtTheEnemyAndHitsItForTheSkillDamageGivingKi()
        {
            StartRun();
            PlayerComponent<KiHandler>().SetCurrentKi(50f);
            CharacterBody enemy = SpawnEnemy();
            Assert.Equal(enemy.gameObject, PlayerComponent<TargetTracker>().GetTrackingTargetAsGO());
            float distance = Vector3.Distance(Player.transform.position, enemy.transform.position);

            // Do returns the printed lines; they are joined so the state change can be searched
            // for as one string.
            string shown = string.Join("\n", Do("Mouse0", "wait 0.5"));

            Assert.Contains("p1 state: CharacterMainState -> SaiyanMelee", shown);
            Assert.True(Vector3.Distance(Player.transform.position, enemy.transform.position) < distance - 1f);
            // One hit of 15 × 2.8 = 42, compared to three decimals. The enemy's health must then
            // be at most 80 − 42 + 1 = 39, with 1 of slack.
            Assert.Equal(15f * 2.8f, Assert.Single(m_hits).info.damage, 3);
            Assert.True(enemy.healthComponent.health <= 80f - 42f + 1f);
            // Ki was set to 50, so the hit must bring it to about 60.
            Assert.InRange(Ki, 59f, 61f);
        }

        [Fact]
        public void HoldingPrimaryChainsTheThreeStrikesOfTheCombo()
        {
            StartRun();
            List<string> tapped = Do("Mouse0", "wait 1");
            // A single tap followed by a second of waiting never reaches the second swing; only
            // holding the key chains the strikes.
            Assert.DoesNotContain("  [sound] primary_swing_1", tapped);

            List<string> held = Do("hold Mouse0 2");

            var swings = held.Where(line => line.StartsWith("  [sound] primary_swing_")).ToList();
            Assert.True(swings.IndexOf("  [sound] primary_swing_0") < swings.IndexOf("  [sound] primary_swing_1"));
            Assert.True(swings.IndexOf("  [sound] primary_swing_1") < swings.IndexOf("  [sound] primary_swing_2"));
        }

        // The pack's combo with a second hit on its first strike
        private class TwoHitFirstStrikeMelee : Example.Pack.SaiyanMelee
        {
            protected override void InitMeleeAttackData()
            {
                base.InitMeleeAttackData();
                // Gives the first strike a second hit at 0.6, so the next strike has to start
                // counting its hits from its own first one.
                m_meleeAttacks[0].AddAnimTimeUntilHit(0.6f);
            }
        }

        [Fact]
        public void AStrikeAfterATwoHitStrikeStartsFromItsOwnFirstHit()
        {
            StartRun();
            SpawnEnemy(100000f);
            // Swaps the primary skill's activation state, so holding Mouse0 runs the subclass
            // above.
            Player.skillLocator.primary.skillDef.activationState = new EntityStates.SerializableEntityStateType(typeof(TwoHitFirstStrikeMelee));

            List<string> held = Do("hold Mouse0 1.2");

            Assert.Empty(Engine.Errors);
            Assert.Contains("  [sound] primary_swing_2", held);
        }

        [Fact]
        public void HeldSecondaryChargesTheBeamOnKiThenItsFireHitsAtItsTickRate()
        {
            StartRun();
            CharacterBody enemy = SpawnEnemy(100000f);

            // Held across the wait without Do's hold, so the state can be checked while charging
            // is still under way.
            Input.SetKey(KeyCode.Mouse1, true);
            Do("wait 1.5");
            Assert.IsAssignableFrom<BaseBeamChargeSkillState>(Player.GetComponent<EntityStateMachine>().state);
            // Charging has spent ki, so it sits below the 80 checked here.
            Assert.True(Ki < 80f);
            Input.SetKey(KeyCode.Mouse1, false);
            Do("wait 1.3");

            Assert.IsType<BaseBeamFireSkillState>(Player.GetComponent<EntityStateMachine>().state);
            // 7 ticks a second, each waiting its 1/7 s out in whole frames
            float firstTick = m_hits[0].time;
            Assert.InRange(m_hits.Count(hit => hit.time < firstTick + 0.99f), 6, 7);
            Assert.All(m_hits, hit => Assert.True(hit.info.damage > 15f * 6f / 7f));
            // Each tick does more than 15 × 6 / 7 ≈ 12.86, so seven ticks take away more than
            // about 90 health.
            Assert.True(enemy.healthComponent.health < enemy.maxHealth - 7 * 15f * 6f / 7f);
        }

        [Fact]
        public void ALongerChargeMakesEveryBeamHitStronger()
        {
            StartRun();
            SpawnEnemy(100000f);

            // The 4.5 s wait lets the short beam fire out before the hits are cleared and a 2.5 s
            // charge is compared with it.
            Do("hold Mouse1 0.6", "wait 4.5");
            float shortHit = m_hits.First().info.damage;
            m_hits.Clear();
            Do("hold Mouse1 2.5", "wait 1");

            Assert.True(m_hits.First().info.damage > shortHit * 1.2f);
        }

        [Fact]
        public void TheBeamFiresByItselfWhenKiRunsOutWhileHeld()
        {
            StartRun();
            // Starting at 15 ki, charging drains it within the 2 s wait, so the beam fires while
            // the key is still held.
            PlayerComponent<KiHandler>().SetCurrentKi(15f);
            Input.SetKey(KeyCode.Mouse1, true);

            Do("wait 2");

            Assert.IsType<BaseBeamFireSkillState>(Player.GetComponent<EntityStateMachine>().state);
            Input.SetKey(KeyCode.Mouse1, false);
        }

        [Fact]
        public void FlipLaunchesAlongTheMoveDirectionImmuneForPointFourSeconds()
        {
            StartRun();
            Vector3 start = Player.transform.position;
            Input.SetKey(KeyCode.D, true);

            // D is held through the R press, so the flip launches along +x: more than 2 units
            // forward, upward, and almost no sideways drift in z.
            Do("R");
            Input.SetKey(KeyCode.D, false);

            Assert.IsType<FlipSkill>(Player.GetComponent<EntityStateMachine>().state);
            Assert.True(Player.HasBuff(RoR2Content.Buffs.Immune));
            Vector3 moved = Player.transform.position - start;
            Assert.True(moved.x > 2f && moved.y > 0f && Mathf.Abs(moved.z) < 0.5f);
            float health = Player.healthComponent.health;
            // While Immune is on, 50 damage leaves health unchanged.
            Do("hurt 50");
            Assert.Equal(health, Player.healthComponent.health);

            Do("wait 0.4");
            Assert.False(Player.HasBuff(RoR2Content.Buffs.Immune));
            Assert.IsType<CharacterMainState>(Player.GetComponent<EntityStateMachine>().state);
        }

        [Fact]
        public void StunSelfBlocksTheTransformKeyUntilItEnds()
        {
            // Set before StartRun, so the run is built with it.
            MainPlugin.Config_TransformationTotalMasteryUnlockMult.Value = 0f;
            StartRun();
            // C, a wait, then X leave the player in base form, as the next assert checks; this is
            // the starting point for the stun test.
            Do("C", "wait 2", "X");
            TransformationHandler forms = PlayerComponent<TransformationHandler>();
            Assert.True(forms.GetCurrentTransformationState(ETransformationType.MAIN).IsBaseForm());

            // During the 1 s stun, C leaves the state as BetterStunState and the form unchanged;
            // after it, C changes the form.
            forms.StunSelf(1f);
            Do("C");
            Assert.IsType<BetterStunState>(Player.GetComponent<EntityStateMachine>().state);
            Assert.True(forms.GetCurrentTransformationState(ETransformationType.MAIN).IsBaseForm());

            Do("wait 1", "C");
            Assert.IsType<CharacterMainState>(Player.GetComponent<EntityStateMachine>().state);
            Assert.False(forms.GetCurrentTransformationState(ETransformationType.MAIN).IsBaseForm());
        }

        [Fact]
        public void NetworkHandlerDamagesBuffsAndLeavesTheLocalEffectToItsCallerOnTheHost()
        {
            StartRun();
            CharacterBody enemy = SpawnEnemy();
            NetworkHandler network = PlayerComponent<NetworkHandler>();

            network.ApplyDamageNetworked(new DamageInfo { attacker = Player.gameObject, damage = 30f, position = enemy.transform.position }, enemy.gameObject);
            network.ApplyBuffNetworked(enemy.gameObject, RoR2Content.Buffs.ArmorBoost, 1f);
            int objects = Engine.AllGameObjects().Count();
            network.SpawnFXNetworked(BaseAssets.PrimaryAttackFX, Vector3.zero, Quaternion.identity, 2f);

            // On the host the damage lands at once: 80 − 30 = 50.
            Assert.Equal(50f, enemy.healthComponent.health, 0);
            Assert.True(enemy.HasBuff(RoR2Content.Buffs.ArmorBoost));
            // On the host SpawnFXNetworked creates no object, so the object count is unchanged;
            // showing the effect locally is left to the caller.
            Assert.Equal(objects, Engine.AllGameObjects().Count());
            Do("wait 1.1");
            // The buff was applied for 1 s, so it is gone after 1.1 s.
            Assert.False(enemy.HasBuff(RoR2Content.Buffs.ArmorBoost));
        }

        private GameObject FireProjectileWithExplosion(bool spawnedOnNetwork)
        {
            // The explosion prefab is placed under Engine.AssetRoot, outside the scene's roots.
            // Its ParticleSystem child lets the applied scale be checked.
            var explosion = new GameObject("ZenbeBlastFX");
            explosion.transform.SetParent(Engine.AssetRoot);
            new GameObject("Sparks").AddComponent<ParticleSystem>().transform.SetParent(explosion.transform);

            var projectile = new GameObject("ZenbeBlast");
            projectile.AddComponent<NetworkIdentity>();
            projectile.AddComponent<ProjectileController>().owner = Player.gameObject;
            OnProjectileDestroyComponent onDestroy = projectile.AddComponent<OnProjectileDestroyComponent>();
            onDestroy.ExplosionFX = explosion;
            onDestroy.explosionFxScale = 3f;
            onDestroy.cameraShakeOnDestroy = true;
            onDestroy.shakeDuration = 0.5f;
            onDestroy.shakeAmplitude = 1f;
            // Only a projectile spawned on the network should produce the explosion and shake; the
            // last test passes false to check that nothing appears then.
            if (spawnedOnNetwork) NetworkServer.Spawn(projectile);
            Object.Destroy(projectile);
            // The destroy and the explosion it triggers happen during the following frames.
            Do("wait 0.1");
            return explosion;
        }

        [Fact]
        public void ADestroyedProjectileSpawnsItsExplosionScaledWithAShake()
        {
            StartRun();
            FireProjectileWithExplosion(true);

            // The spawned explosion is named ZenbeBlastExplosion… rather than after its
            // ZenbeBlastFX prefab, and only active instances count.
            GameObject blast = Engine.AllGameObjects().Single(go => go.name.StartsWith("ZenbeBlastExplosion") && go.activeInHierarchy);
            // The particle child takes the explosionFxScale of 3.
            Assert.Equal(3f, blast.GetComponentInChildren<ParticleSystem>().transform.localScale.x);
            Assert.Single(Scenes.RecentShakes);
        }

        [Fact]
        public void AProjectileWithoutOwnerPlaysItsDestroySoundItself()
        {
            StartRun();
            var projectile = new GameObject("ZenbeBlast");
            projectile.AddComponent<NetworkIdentity>();
            // With no owner set, the destroy sound must still play, from the projectile itself,
            // without raising an engine error.
            projectile.AddComponent<ProjectileController>();
            projectile.AddComponent<OnProjectileDestroyComponent>().SoundIDToPlayOnDestroy = BaseSounds.hits_small;
            NetworkServer.Spawn(projectile);
            Object.Destroy(projectile);

            List<string> shown = Do("wait 0.1");

            Assert.Empty(Engine.Errors);
            Assert.Contains("  [sound] hits_small", shown);
        }

        /// <summary>
        /// Appends " called" to the target's name, so the tests can see that the call happened.
        /// </summary>
        private static void MarkCalled(GameObject target) => target.name += " called";

        [Fact]
        public void CmdCallFunctionCallsOnlyAFunctionItsPackAllowed()
        {
            StartRun();
            NetworkHandler network = PlayerComponent<NetworkHandler>();
            var target = new GameObject("target");
            // The assembly, class and method names that CmdCallFunction resolves.
            var function = (typeof(CombatTests).Assembly.GetName().Name, nameof(CombatTests), nameof(MarkCalled));

            // The function is not in s_callableFunctions yet, so the target's name stays
            // unchanged.
            network.CmdCallFunction(function.Item1, function.Item2, function.Item3, target, true, false, true, false);
            Assert.Equal("target", target.name);

            // Removed right after the call, so the static set is not left changed for other tests.
            NetworkHandler.s_callableFunctions.Add(function);
            network.CmdCallFunction(function.Item1, function.Item2, function.Item3, target, true, false, true, false);
            NetworkHandler.s_callableFunctions.Remove(function);
            Assert.Equal("target called", target.name);
        }

        [Fact]
        public void AProjectileNeverSpawnedOnTheNetworkLeavesNoExplosion()
        {
            StartRun();
            FireProjectileWithExplosion(false);

            Assert.DoesNotContain(Engine.AllGameObjects(), go => go.name.StartsWith("ZenbeBlastExplosion"));
            Assert.Empty(Scenes.RecentShakes);
        }
    }
}
