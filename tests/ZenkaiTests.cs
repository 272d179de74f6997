/*
 * Exercises the mod's stat systems through a scripted game harness: timed bonus stat bundles with
 * auras, zenkai boosts from low-health combat or revives, the doppelganger's transformations and
 * AI, networked final stats and the transformation tooltip. Each test starts a run or lobby,
 * drives it with text commands through Do or Shown, then checks the reported stats lines, screen
 * and UI messages or component state.
 */
using System.Collections.Generic;
using System.Linq;
using NS_ZenbeVex;
using RoR2;
using RoR2.CharacterAI;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ZenbeVex.Tests
{
    public class ZenkaiTests : GameTest
    {
        /// <summary>
        /// The five stats a zenkai boost raises; crit is left out, and the expected stats lines
        /// keep it at its base of 1.
        /// </summary>
        private static readonly string[] s_zenkaiStats = { "damage", "armor", "attackSpeed", "regen", "moveSpeed" };

        // The stats line the example reports for a body
        private string Stats(CharacterBody body) => Game.State()[(body == Player ? "p1" : body.name + "#" + body.GetInstanceID()) + " stats"];

        /// <summary>
        /// Joins every line the commands report into one string, so a test can search the whole
        /// sequence's output at once.
        /// </summary>
        private string Shown(params string[] lines) => string.Join("\n", Do(lines));

        // The player's zenkai bonus as BonusStatHandler holds it (armor shows none on a 0-armor body)
        private float ZenkaiBonus(string stat) => BonusStatHandler.GetForBody(Player).GetTotalBonusStatValue(stat, true);

        /// <summary>
        /// Parents the aura under the asset root with worldPositionStays false, so its local
        /// transform is kept as it was created.
        /// </summary>
        private GameObject AuraPrefab()
        {
            var aura = new GameObject("TestAura");
            aura.transform.SetParent(Engine.AssetRoot, false);
            return aura;
        }

        /// <summary>
        /// Takes the last matching entry of Enemies(), so after a second invasion it returns a
        /// different body from the first, as the doppelganger test asserts.
        /// </summary>
        private static CharacterBody Doppelganger() => Example.Game.Enemies().Last(b => b.name.StartsWith("ZenbeBody"));

        private static string Form(CharacterBody body) =>
            body.GetComponent<TransformationHandler>().GetCurrentTransformationState(ETransformationType.MAIN).GetDisplayName();

        /// <summary>
        /// The cast throws if the current main state is not a MainTransformationState.
        /// </summary>
        private static int Unlock(CharacterBody body) =>
            ((MainTransformationState)body.GetComponent<TransformationHandler>().GetCurrentTransformationState(ETransformationType.MAIN)).GetTotalMasteryLevelsToUnlock();

        // --- Job 39: bonus stat bundles ---

        [Fact]
        public void BonusStatBundleChangesStatsAndExpiresWithItsLifetimeItsAuraFollowingTheBody()
        {
            StartRun();
            // Damage gets 5 flat plus 50% of the base 15, giving 27.5 rather than (15 + 5) × 1.5 =
            // 30; armor 20 is flat.
            BonusStatHandler.GetForBody(Player).AddBonusStatBundle(Bundle("PackBuff", AuraPrefab(), 3f, new BonusStat("damage", 5f, 0.5f), new BonusStat("armor", 20f)));

            Assert.Equal("damage 27.5, armor 20, attack speed 1, move speed 7, regen 0.5, crit 1", Stats(Player));
            Transform aura = Player.transform.Find("TestAura(Clone)");
            Assert.NotNull(aura);
            Assert.Equal(Player.corePosition, aura.position);

            Do("hold W 1");
            Assert.True(Player.footPosition.z > 1f);
            // The aura is a child of the body, so it stays at the core position after moving with
            // W held.
            Assert.Equal(Player.corePosition, aura.position);

            // At 2.4 s into the 3 s lifetime the bundle still applies; the next 0.6 s takes it
            // past 3 s and both the stats and the aura go.
            Do("wait 1.4");
            Assert.StartsWith("damage 27.5, armor 20,", Stats(Player));
            Do("wait 0.6");
            Assert.Equal("damage 15, armor 0, attack speed 1, move speed 7, regen 0.5, crit 1", Stats(Player));
            Assert.True(aura == null);
        }

        [Fact]
        public void BundleStaysWithTheMasterAndItsAuraMovesToTheRevivedBody()
        {
            StartRun();
            BonusStatHandler handler = BonusStatHandler.GetForBody(Player);
            handler.AddBonusStatBundle(Bundle("PackBuff", AuraPrefab(), 0f, new BonusStat("crit", 10f)));
            // A second bundle with the same id replaces the first: crit ends at base 1 + 20 = 21,
            // not 31.
            handler.AddBonusStatBundle(Bundle("PackBuff", AuraPrefab(), 0f, new BonusStat("crit", 20f)));
            Assert.Equal(21f, Player.crit);

            // Death and revive keep the bundle on the master; a lifetime of 0 means it does not
            // expire on its own.
            Do("hurt 500", "wait 3", "revive");

            Assert.Equal(21f, Player.crit);
            Assert.Single(Player.GetComponentsInChildren<Transform>(), t => t.name == "TestAura(Clone)");
            handler.RemoveBonusStatBundle("PackBuff");
            // One short wait lets the removal reach the stats and the aura.
            Do("wait 0.1");
            Assert.Equal(1f, Player.crit);
            Assert.Null(Player.transform.Find("TestAura(Clone)"));
        }

        private static BonusStatBundle Bundle(string id, GameObject aura, float lifetime, params BonusStat[] stats)
        {
            var bundle = new BonusStatBundle(id, aura, lifetime);
            foreach (BonusStat stat in stats) bundle.AddBonusStat(stat);
            return bundle;
        }

        // --- Job 37: zenkai boosts ---

        [Fact]
        public void TwentySecondsBelowAQuarterHealthInCombatTriggersAZenkaiBoostShownOnTheWidget()
        {
            StartRun();
            // A big hit then a 1-point hit every 4 s keeps the player low and in combat for about
            // 10 s.
            Do("spawn", "hurt 100", "wait 4", "hurt 1", "wait 4", "hurt 1", "wait 2");
            Image fill = MainPlugin.FindTransformRecursive(UIManager.Get().FindHUDUIElement("UI_Zenkai").GetUIGO().transform, "ZenkaiFill").GetComponent<Image>();
            // About half of the 20 s needed, so the fill sits near 0.5.
            Assert.InRange(fill.fillAmount, 0.45f, 0.6f);

            // Twelve more seconds pass the 20 s mark.
            string shown = Shown("hurt 1", "wait 4", "hurt 1", "wait 4", "hurt 1", "wait 4");

            Assert.Contains("[screen] Zenkai Boost Triggered!", shown);
            Assert.Contains("[ui] ZenkaiCountText: Zenkai x1", shown);
            Assert.Contains("p1 zenkai: 0 -> 1", shown);
            // A 10% boost: damage 15 × 1.1 = 16.5, move speed 7 × 1.1 = 7.7, regen 0.5 × 1.1 =
            // 0.55, attack speed 1.1.
            Assert.Contains("-> damage 16.5, armor 0, attack speed 1.1, move speed 7.7, regen 0.55, crit 1", shown);
            Assert.All(s_zenkaiStats, stat => Assert.Equal(0.1f, ZenkaiBonus(stat), 4));
            // The fill resets after triggering, so it only holds the time gathered since.
            Assert.InRange(fill.fillAmount, 0f, 0.3f);
        }

        [Fact]
        public void LowHealthAloneOrCombatAboveAQuarterGivesNoZenkai()
        {
            StartRun();
            // The first part stays in combat but above a quarter health; the second drops below a
            // quarter and then takes no hits for 22 s.
            string shown = Shown("spawn", "hurt 60", "wait 4", "hurt 1", "wait 4", "hurt 1", "wait 4", "hurt 1", "wait 4", "hurt 1", "wait 4", "hurt 1", "wait 2");
            shown += Shown("hurt 45", "wait 22");

            Assert.True(Player.healthComponent.combinedHealthFraction < 0.25f);
            Assert.DoesNotContain("Zenkai Boost Triggered!", shown);
            Assert.Equal(0, PlayerComponent<ZenkaiHandler>().GetZenkaiBoostCounter());
        }

        [Fact]
        public void MidStageReviveGivesAZenkaiBoostKeptOnTheNextStagesBody()
        {
            StartRun();
            // Dying and being revived mid-stage counts as a zenkai on its own, without any
            // low-health timer.
            string shown = Shown("hurt 500", "wait 3", "revive");

            Assert.Contains("[screen] Zenkai Boost Triggered!", shown);
            Assert.Contains("p1 stats: damage 16.5, armor 0, attack speed 1.1, move speed 7.7, regen 0.55, crit 1", shown);
            Assert.Contains("[ui] ZenkaiCountText: Zenkai x1", Shown("wait 2"));

            // Moving to a new stage neither repeats the trigger nor loses the boost on the new
            // body.
            shown = Shown("stage", "wait 3");
            Assert.DoesNotContain("Zenkai Boost Triggered!", shown);
            Assert.Equal(1, PlayerComponent<ZenkaiHandler>().GetZenkaiBoostCounter());
            Assert.Equal("damage 16.5, armor 0, attack speed 1.1, move speed 7.7, regen 0.55, crit 1", Stats(Player));
        }

        [Fact]
        public void ZenkaiOnDeathConfigCountsTheDeathNotTheReviveAndMoveSpeedCanBeLeftOut()
        {
            MainPlugin.Config_ZenkaiOnDeath.Value = true;
            // Zenkai then fires on the death itself, the revive adds none, and move speed stays at
            // 7.
            MainPlugin.Config_ZenkaiAffectMoveSpeed.Value = false;
            StartRun();

            Assert.Contains("[screen] Zenkai Boost Triggered!", Shown("hurt 500"));
            Do("wait 3", "revive", "wait 2");

            Assert.Equal(1, PlayerComponent<ZenkaiHandler>().GetZenkaiBoostCounter());
            Assert.Equal("damage 16.5, armor 0, attack speed 1.1, move speed 7, regen 0.55, crit 1", Stats(Player));
        }

        // --- Jobs 47 and 48: the doppelganger and its AI ---

        [Fact]
        public void DoppelgangerTransformsOnceBelowHalfHealthIntoAStrongerFormEachInvasionLeavingTheRegistry()
        {
            StartRun();
            List<int> registry = CharacterModDataManager.GetCharacterNameData("Zenbe").ValidMainTransformationsIndexes;
            List<int> before = registry.ToList();
            Do("invade", "wait 3");
            CharacterBody first = Doppelganger();
            Assert.Equal("ZenbeBodySurvivorMonsterMaster(Clone)", first.master.name);
            // The invader's master carries both the mod's skill drivers and the game's own, two of
            // each.
            Assert.Equal(2, first.master.GetComponents<ModAISkillDriver>().Length);
            Assert.Equal(2, first.master.GetComponents<AISkillDriver>().Length);

            Scenes.HurtBody(first, 50f, Player.gameObject);
            Do("wait 1");
            // 50 damage leaves it at or above half health, so it keeps its base form.
            Assert.Equal("Base Form", Form(first));
            Scenes.HurtBody(first, 10f, Player.gameObject);
            Do("wait 1");
            Assert.Equal("Super Saiyan", Form(first));
            // 22.5 is 1.5 times the base damage of 15.
            Assert.StartsWith("damage 22.5,", Stats(first));

            Do("invade", "wait 3");
            CharacterBody second = Doppelganger();
            Assert.NotEqual(first, second);
            // 60 damage takes the second invader below half at once.
            Scenes.HurtBody(second, 60f, Player.gameObject);
            Do("wait 1");
            // the next form in unlock order (the pack's registry has two at level 8)
            Assert.NotEqual("Base Form", Form(second));
            Assert.NotEqual(Form(first), Form(second));
            // Each invasion moves to a form unlocked at the same or a later mastery level, and the
            // first invader keeps its own form.
            Assert.True(Unlock(second) >= Unlock(first));
            Assert.Equal("Super Saiyan", Form(first));

            // Compared by content against the copy taken before, so invasions must not add to or
            // remove from the shared list.
            Assert.Equal(before, registry);
        }

        [Fact]
        public void DoppelgangerOutOfMeleeRangeWaitsUntilItsKiIsLowThenChasesSprinting()
        {
            StartRun();
            Do("invade", "wait 3");
            CharacterBody doppelganger = Doppelganger();
            Vector3 start = doppelganger.footPosition;
            Do("wait 2");
            // Out of melee range with full ki it does not move.
            Assert.Equal(start, doppelganger.footPosition);

            doppelganger.GetComponent<KiHandler>().SetCurrentKi(5f);
            Do("wait 1");

            Assert.True(doppelganger.isSprinting);
            // With low ki it sprints and closes more than 3 units within one second.
            Assert.True(Vector3.Distance(doppelganger.footPosition, Player.footPosition) < Vector3.Distance(start, Player.footPosition) - 3f);
        }

        // --- Networked stats ---

        [Fact]
        public void AuthorityFinalStatsReachANonAuthorityCopyWhichKeepsThemAfterRecalculation()
        {
            StartRun();
            // Damage gains 100% of base 15 for 30, regen gains 1 flat for 1.5; no aura.
            BonusStatHandler.GetForBody(Player).AddBonusStatBundle(Bundle("PackBuff", null, 0f, new BonusStat("damage", 0f, 1f), new BonusStat("regen", 1f)));
            NetworkedStats sent = PlayerComponent<NetworkedStatsHandler>().GetNetworkedStats();
            Assert.Equal(30f, sent.damage);
            Assert.Equal(1.5f, sent.regen);

            Do("invade", "wait 3");
            CharacterBody copy = Doppelganger();
            // The copy is not the authority, so it takes the stats it is sent.
            Assert.False(copy.GetComponent<NetworkHandler>().IsAuthority());
            copy.GetComponent<NetworkHandler>().CmdSetCharacterStatsNetworked(sent);
            // The sent values survive a recalculation on the copy instead of being rebuilt from
            // its own stats.
            copy.RecalculateStats();
            Assert.Equal("damage 30, armor 0, attack speed 1, move speed 7, regen 1.5, crit 1", Stats(copy));

            // The authority ignores incoming stats and keeps its own computed 30 damage.
            PlayerComponent<NetworkHandler>().CmdSetCharacterStatsNetworked(new NetworkedStats { damage = 1f });
            Player.RecalculateStats();
            Assert.Equal(30f, Player.damage);
        }

        // --- BONUS_STAT_NAMES, through the character select's transformation tooltip ---

        [Fact]
        public void TransformationTooltipNamesEachBonusStat()
        {
            Do("lobby", "select Zenbe");
            string tooltip = Shown("click TransformationListElement_3/Background");

            // Each bonus stat line uses its display name and its percentage in the highlight
            // colour.
            Assert.Contains("Tooltip_main_text: Damage: <color=#E5C962>+225%</color>\nArmor: <color=#E5C962>+300%</color>\nHealth Regen: <color=#E5C962>+20%</color>\n", tooltip);
        }
    }
}
