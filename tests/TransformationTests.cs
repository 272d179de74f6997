/*
 * Plays Zenbe's transformations and mastery with the config file edited between starts, as a
 * player would. RestartWith rewrites config entries, restores static state and starts a new Game,
 * which Played then uses in place of the base game; StartWith also runs to the main state. Tests
 * read the player's form, stats and other values from that game's state report and match the
 * printed report lines, so mastery levels, damage values and pop-ups are checked through what the
 * game shows.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Example;
using NS_ZenbeVex;
using RoR2;
using Xunit;

namespace ZenbeVex.Tests
{
    // Transformations and mastery (issue 7): the pack's Zenbe, played with the config edited as a player would
    public class TransformationTests : GameTest
    {
        /// <summary>
        /// At this multiplier one FightFiveSeconds takes Base Form from mastery 1 to 7.
        /// </summary>
        private const string FastMastery = "Transformation Mastery Experience Gain Multiplier = 100";
        /// <summary>
        /// Set only by RestartWith; while null the tests run on the base test game.
        /// </summary>
        private Game m_game;

        private Game Played => m_game ?? Game;

        // The report lines that the input lines printed, trimmed
        private List<string> Lines(params string[] lines) => lines.SelectMany(Played.Do).Select(line => line.Trim()).ToList();

        private string Play(params string[] lines) => string.Join("\n", Lines(lines));

        /// <summary>
        /// The form report, e.g. "Base Form (mastery 1)", with " + Kaioken" appended while Kaioken
        /// is active.
        /// </summary>
        private string Form => Played.State()["p1 form"];

        /// <summary>
        /// Stats report beginning "damage X,"; base damage is 15, so 22.5 is SSJ's 1.5 times that
        /// and 19.5 is Kaioken's 1.3 times.
        /// </summary>
        private string Stats => Played.State()["p1 stats"];

        // A new start (as a new process) after editing the config file as the player would between two starts
        private void RestartWith(params string[] settings)
        {
            string cfg = File.ReadAllText(Game.Host.ConfigFilePath);
            foreach (string setting in settings)
            {
                // The key is everything before " = "; the regex then replaces that entry's whole
                // line in multiline mode, keeping its line ending.
                string key = setting.Substring(0, setting.IndexOf(" = "));
                cfg = Regex.Replace(cfg, "^" + Regex.Escape(key) + " = [^\r\n]*", setting, RegexOptions.Multiline);
            }
            File.WriteAllText(Game.Host.ConfigFilePath, cfg);
            // Static values from the previous start are restored before the new Game, so the new
            // start binds from the edited file rather than reusing them.
            StaticState.Restore();
            m_game = new Game(Game.Host.ConfigDir);
            m_game.Start();
        }

        // The same, then the run with Zenbe spawned into its main state
        private void StartWith(params string[] settings)
        {
            RestartWith(settings);
            Play("lobby", "select Zenbe", "start", "wait 2");
        }

        // Being hit keeps the body in combat and danger for 5 s: Base Form reaches mastery 7 at the fast multiplier
        private string FightFiveSeconds() => Play("hurt 1", "wait 5");

        [Fact]
        public void CombatGivesTheFormMasteryThatUnlocksTheNextFormAndRaisesItsBonuses()
        {
            // At multiplier 25 one kill gives mastery 2, and a five-second fight reaches 4, where
            // Super Saiyan unlocks.
            StartWith("Transformation Mastery Experience Gain Multiplier = 25");
            Assert.Contains("Base Form (mastery 1)", Form);

            string killed = Play("spawn", "hold Mouse0 4");
            Assert.Empty(Game.Enemies());
            Assert.Contains("[ui] MasteryLevelText: Mastery Lv. 2", killed);

            string fought = FightFiveSeconds();
            Assert.Contains("[screen] Super Saiyan Unlocked!", fought);
            Assert.Contains("[ui] NextTransformationText: Next: Super Saiyan", fought);
            Assert.Contains("[sound] levelup", fought);
            Assert.Contains("Base Form (mastery 4)", Form);
            // The tap hint appears only after a further 6 s wait.
            Assert.Contains("[screen] Tap C To Transform!", Play("wait 6"));

            Play("C", "wait 4");
            // SSJ damage rises from 22.5 at mastery 1 to 22.8 at mastery 3.
            Assert.StartsWith("damage 22.5,", Stats);
            FightFiveSeconds();
            Assert.Contains("Super Saiyan (mastery 3)", Form);
            Assert.StartsWith("damage 22.8,", Stats);
        }

        [Fact]
        public void TimeOutOfCombatGivesNoMasteryUnlessTheLegacyPassiveGainIsOn()
        {
            StartWith(FastMastery);
            // Five seconds out of combat leave mastery at 1 unless legacy passive gain is enabled.
            Play("wait 5");
            Assert.Contains("Base Form (mastery 1)", Form);

            StartWith(FastMastery, "Enable Legacy Passive Transformation Exp Gain = true");
            Play("wait 5");
            Assert.DoesNotContain("(mastery 1)", Form);
        }

        [Fact]
        public void TapCPlaysTheFirstTimeCutsceneThenTransformsWithTheBonusAndKiDrain()
        {
            StartWith(FastMastery);
            // Before Super Saiyan is unlocked, C does nothing.
            Play("C");
            Assert.Contains("Base Form", Form);

            FightFiveSeconds();
            // The first transformation into a form goes through the cutscene state.
            string tapped = Play("C");
            Assert.Contains("p1 state: CharacterMainState -> TransformationCutsceneState", tapped);
            Assert.Contains("[sound] rumble", tapped);

            string transformed = Play("wait 2");
            Assert.Contains("Super Saiyan (mastery 1)", Form);
            Assert.StartsWith("damage 22.5,", Stats);
            Assert.Contains("[ui] TransformationNameText: Super Saiyan", transformed);
            // The form drains Ki: the HUD shows a negative regen of 6.4 per second.
            Assert.Contains("[ui] KiRegenText: -6.4/s", transformed);
            Assert.Contains("[sound] transformation", transformed);

            // After X reverts, C transforms again without the cutscene, since it plays only the
            // first time.
            Play("X");
            Assert.DoesNotContain("TransformationCutsceneState", Play("C"));
            Assert.Contains("Super Saiyan (mastery 1)", Form);
        }

        [Fact]
        public void FirstTimeCutsceneZoomsTheCameraIn()
        {
            StartWith(FastMastery);
            FightFiveSeconds();
            CameraTargetParams camera = Player.GetComponent<CameraTargetParams>();
            float before = camera.currentCameraParamsData.idealLocalCameraPos.value.z;

            // 0.6 s into the cutscene the camera's z offset has moved forward by more than 0.02.
            Play("C", "wait 0.6");

            Assert.True(camera.currentCameraParamsData.idealLocalCameraPos.value.z > before + 0.02f);
        }

        [Fact]
        public void XDropsKaiokenFirstThenTheForm()
        {
            StartWith(FastMastery);
            FightFiveSeconds();
            Play("C", "wait 4");
            FightFiveSeconds();
            // Holding C in SSJ with mastery 6 adds Kaioken on top of the form.
            Play("hold C 1", "wait 2");
            Assert.Contains("Super Saiyan (mastery 6) + Kaioken", Form);

            // The first X drops only Kaioken; the second drops the form, bringing damage back to
            // the base 15.
            string first = Play("X");
            Assert.EndsWith("Super Saiyan (mastery 6)", Form);
            Assert.Contains("[sound] power_down", first);

            Play("X");
            Assert.Contains("Base Form", Form);
            Assert.StartsWith("damage 15,", Stats);
        }

        [Fact]
        public void FormRevertsToBaseWhenKiRunsOut()
        {
            // Five times the drain empties Ki within 5 s, and the form reverts with the power-down
            // sound.
            StartWith(FastMastery, "Transformation Ki Drain Multiplier = 5");
            FightFiveSeconds();
            Play("C", "wait 2");
            Assert.Contains("Super Saiyan", Form);

            string drained = Play("wait 5");

            Assert.Contains("Base Form", Form);
            Assert.Contains("[sound] power_down", drained);
        }

        [Fact]
        public void HoldingCGoesIntoKaiokenOnceBaseMasteryUnlocksIt()
        {
            StartWith(FastMastery);
            // At Base mastery 1 holding C does nothing; after the fight, at mastery 7, it enters
            // Kaioken.
            Play("hold C 1");
            Assert.Contains("Base Form (mastery 1)", Form);

            FightFiveSeconds();
            string held = Play("hold C 1");

            Assert.Contains("Base Form (mastery 7) + Kaioken", Form);
            Assert.StartsWith("damage 19.5, armor 200, attack speed 1.3, move speed 9.1", Stats);
            Assert.Contains("[sound] aura_kaioken_start", held);
            // The unlock pop-up for Kaioken comes only after a further 12 s wait.
            Assert.Contains("[screen] Kaioken Unlocked!", Play("wait 12"));
        }

        [Fact]
        public void KaiokenNeedsTheMainFormsMasteryAndTransformingIntoAFormWithoutItDropsKaioken()
        {
            StartWith(FastMastery);
            FightFiveSeconds();
            Play("hold C 1", "wait 2");
            Assert.EndsWith("+ Kaioken", Form);

            // Tapping C from base plus Kaioken into SSJ at mastery 1 drops Kaioken, and holding C
            // there cannot add it back.
            Play("C", "wait 4");
            Assert.EndsWith("Super Saiyan (mastery 1)", Form);

            Play("hold C 1", "wait 2");
            Assert.EndsWith("Super Saiyan (mastery 1)", Form);
        }

        [Fact]
        public void NumberKeysTransformIntoFormsAlreadyUsedWhenTheyAreOn()
        {
            StartWith(FastMastery, "Individual Transformation Keys = true");
            FightFiveSeconds();
            // The number key does nothing for a form never entered, even once unlocked.
            Play("Alpha1");
            Assert.Contains("Base Form", Form);

            // After SSJ was entered once and dropped, Alpha1 goes straight into it without the
            // cutscene.
            Play("C", "wait 4", "X");
            Assert.Contains("Base Form", Form);
            string pressed = Play("Alpha1");

            Assert.Contains("Super Saiyan (mastery 1)", Form);
            Assert.DoesNotContain("TransformationCutsceneState", pressed);
        }

        [Fact]
        public void UniqueSkillOnVSwapsToTheFormsSkill()
        {
            StartWith(FastMastery);
            GenericSkill unique = PlayerComponent<CharacterModSkillsHandler>().ultimate;
            FightFiveSeconds();
            Assert.DoesNotContain("SaiyanSuperBeam", Play("V"));
            // In base form the unique skill is not the super beam and V does not fire it; in SSJ
            // the skill is swapped in and V enters it.
            Assert.NotEqual("ZenbeSuperBeam", unique.skillDef?.skillNameToken);

            Play("C", "wait 4");
            Assert.Equal("ZenbeSuperBeam", unique.skillDef.skillNameToken);
            Assert.Contains("p1 state: CharacterMainState -> SaiyanSuperBeam", Play("V"));
        }

        [Fact]
        public void UltraInstinctSavesFromALethalHitThenDodgesForKi()
        {
            // At unlock multiplier 0.1 the fight unlocks Ultra Instinct, which then saves the
            // player from a 500 damage hit.
            StartWith(FastMastery, "Transformation Total Mastery Unlock Multiplier = 0.1");
            FightFiveSeconds();

            Play("hurt 500", "wait 4");
            Assert.True(Player.healthComponent.alive);
            Assert.Contains("Ultra Instinct (mastery 1)", Form);
            // UI's damage is 60, four times the base 15.
            Assert.StartsWith("damage 60,", Stats);

            // Ten hits of 5 are tried; only those printing the dodge sound are kept.
            List<string> dodged = Enumerable.Range(0, 10).Select(i => Play("hurt 5")).Where(hit => hit.Contains("[sound] dodges")).ToList();
            Assert.NotEmpty(dodged);
            Assert.All(dodged, hit =>
            {
                Assert.DoesNotContain("p1 health", hit);
                Match ki = Regex.Match(hit, @"p1 ki: (\d+) / 220 -> (\d+) / 220");
                // A dodge changes no health and costs 10 or 11 Ki out of 220 instead.
                Assert.InRange(int.Parse(ki.Groups[1].Value) - int.Parse(ki.Groups[2].Value), 10, 11);
            });
            Assert.Contains("Ultra Instinct", Form);
        }

        [Fact]
        public void HudDoesNotShowHiddenUltraInstinctAsTheNextForm()
        {
            RestartWith(FastMastery, "Transformation Total Mastery Unlock Multiplier = 0.1");
            // Four removals take SSJ, SSJ2, SSJ3 and SSG out of the roster, leaving SSB as the
            // next form.
            Play("lobby", "select Zenbe", "click Remove_Button", "click Remove_Button", "click Remove_Button", "click Remove_Button", "start", "wait 2");
            Assert.StartsWith("BASE, SSB, UI, KKN", Played.State()["roster"]);
            Assert.Contains("[screen] A Hidden Power Is Unlocked...", Play("hurt 1", "wait 5", "wait 12"));

            // After C into SSB the HUD reports the maximum reached rather than naming hidden UI as
            // next.
            Assert.Contains("[ui] NextTransformationText: Max Transformation Reached", Lines("C", "wait 2"));
            Assert.Contains("Super Saiyan Blue", Form);
        }

        [Fact]
        public void PowerLevelGrowsWithTeamExperienceTimesTheConfigAndZenkai()
        {
            StartWith("Power Level Gain Multiplier = 2");
            Play("hurt 95");
            // After dropping to low health, six rounds of fighting give one Zenkai.
            for (int i = 0; i < 6; i++) Play("hurt 1", "wait 4");
            Assert.Equal("1", Played.State()["p1 zenkai"]);

            string killed = Play("spawn", "hold Mouse0 4");

            // With multiplier 2 and one Zenkai, the kill raises the power level to 11.
            Assert.Contains("[ui] PowerLevelText: Power Level: 11", killed);
        }

        [Fact]
        public void PacksModifierHalvesTheUnlockLevelsOfItsForms()
        {
            // The lobby shows Super Saiyan's unlock level as 4; at mastery 1 in the run that
            // leaves 3 levels to go.
            Assert.Contains("[ui] UnlockLevelText: 4", Lines("lobby", "select Zenbe"));

            Assert.Contains("[ui] NextTransformationText: Next Locked: 3 Mastery Levels To Go", Lines("start", "wait 2"));
        }

        [Fact]
        public void TransformationsTabAddsAFormInUnlockOrderAndKeepsOneMainForm()
        {
            Play("lobby", "select Zenbe", "click ShowMore_Button");
            // The first extra form is inserted in unlock order, after SSG and before SSB.
            Assert.Contains("[screen] Added Super Saiyan Rage!", Lines("click ExtraTransformationList_Content/TransformationListElement_0/Background"));
            Assert.StartsWith("BASE, SSJ, SSJ2, SSJ3, SSG, SSRg, SSB, UI, KKN", Game.State()["roster"]);

            // Seven clicks against five removable forms leave BASE, SSB, UI and KKN; the extra
            // clicks remove nothing more.
            for (int i = 0; i < 7; i++) Play("click Remove_Button");

            Assert.StartsWith("BASE, SSB, UI, KKN", Game.State()["roster"]);
        }

        [Fact]
        public void UltraInstinctUnlockCountsTheConfigMultiplierOnce()
        {
            StartWith("Transformation Total Mastery Unlock Multiplier = 2");

            MainTransformationState ultraInstinct = PlayerComponent<TransformationHandler>().GetRuntimeUltraInstinctTransformation();

            // At multiplier 2 the required total is 80, the value with the multiplier applied
            // once.
            Assert.Equal(80, ultraInstinct.GetTotalMasteryLevelsToUnlock());
        }

        // A pack's cutscene keeps the default forceToGround: the body is teleported to the ground through a
        // spawned helper object, which is destroyed afterwards, not the body
        [Fact]
        public void ACutsceneStartedInTheAirTeleportsTheBodyDownAndDestroysOnlyTheHelper()
        {
            StartRun();
            Play("Space", "wait 0.2");
            CharacterBody body = Player;
            Assert.False(body.characterMotor.isGrounded);

            // The cutscene is set directly on the state machine while airborne, with a 1 s
            // cutscene time.
            body.GetComponent<EntityStateMachine>().SetState(new TransformationCutsceneState { cutsceneTime = 1f });
            Play("wait 0.1");

            Assert.Same(body, Player);
            Assert.True(body.gameObject.activeInHierarchy);
            Assert.True(body.characterMotor.isGrounded);
            // No active object whose name starts with HelperPrefab is left after the teleport.
            Assert.DoesNotContain(StandIn.Engine.AllGameObjects(), go => go.activeInHierarchy && go.name.StartsWith("HelperPrefab"));
        }
    }
}
