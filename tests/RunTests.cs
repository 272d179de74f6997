/*
 * Plays a run with the pack's Zenbe survivor from lobby to death and checks what the framework
 * built for it: the runtime transformation roster, skill families and Ki costs, the character
 * registry, the spawn state, skill states, camera, model swaps and death handling. Tests drive the
 * game with StartRun or lobby commands, read the player's entity state from the game's state
 * report, and look up model parts by name under the player's transform.
 */
using System.Linq;
using Example.Pack;
using NS_ZenbeVex;
using RoR2;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Diagnostics;
using Xunit;

namespace ZenbeVex.Tests
{
    // Issue 4: a run with the pack's survivor, from the lobby to its death
    public class RunTests : GameTest
    {
        /// <summary>
        /// The player's current entity state name as printed in the game's state report.
        /// </summary>
        private string PlayerState => Game.State()["p1 state"];

        /// <summary>
        /// Joins the report lines printed by the commands so a single Contains can search all of
        /// them.
        /// </summary>
        private string Report(params string[] lines) => string.Join("\n", Do(lines));

        /// <summary>
        /// Finds a model child anywhere under the player's body by name; the returned object's
        /// activeSelf tells whether that model part is shown.
        /// </summary>
        private GameObject ModelPart(string name) => MainPlugin.FindTransformRecursive(Player.transform, name).gameObject;

        [Fact]
        public void RunStartBuildsTheRuntimeRosterFromThePacksDefaultRoster()
        {
            StartRun();

            // Reads back every runtime transformation's abbreviation by index, from 0 to the
            // runtime count.
            string[] names = Enumerable.Range(0, TransformationBank.GetRuntimeTransformationsCount())
                .Select(i => TransformationBank.GetRuntimeTransformationState(i).GetAbbreviation()).ToArray();
            Assert.Equal(new[] { "BASE", "SSJ", "SSJ2", "SSJ3", "SSG", "SSB", "UI", "KKN", "KK", "KKx3", "KKx10", "KKx20", "KKx100" }, names);
            // Kaioken with no main form sits at index 7 of the 13 entries, right after UI at 6.
            Assert.Equal(7, TransformationBank.GetRuntimeKaiokenNoneTransformationIdx());
        }

        [Fact]
        public void RunStartLiftsUltraInstinctAboveTheFormBeforeIt()
        {
            StartRun();

            var ultraInstinct = (MainTransformationState)TransformationBank.GetRuntimeTransformationState(6);
            var blue = (MainTransformationState)TransformationBank.GetRuntimeTransformationState(5);
            // With SSB at index 5 and UI at 6, UI's armor bonus equals SSB's plus
            // PercentToMult(100), compared to 3 decimal places.
            Assert.Equal(blue.GetArmorPercentBonus() + KingUtil.PercentToMult(100), ultraInstinct.GetArmorPercentBonus(), 3);
        }

        [Fact]
        public void RunStartResetsTheRunsStaticValues()
        {
            // Bonus regen added before the run must be cleared at its start, leaving only the base
            // regen.
            KiHandler.AddBonusKiRegen(5f);

            StartRun();

            Assert.Equal(KiHandler.BaseKiRegenPerSec, PlayerComponent<KiHandler>().GetTotalKiRegenPerSec());
        }

        [Fact]
        public void SurvivorIsRegisteredWithItsSkillFamiliesAndKiCosts()
        {
            StartRun();
            SkillLocator skills = Player.skillLocator;

            Assert.Equal(new[] { "ZenbePrimarySkillFamily", "ZenbeSecondarySkillFamily", "ZenbeUtilitySkillFamily", "ZenbeSpecialSkillFamily" },
                new[] { skills.primary, skills.secondary, skills.utility, skills.special }.Select(s => s.skillFamily.name));
            // Ki costs in slot order: primary and utility are free, secondary costs 10 and special
            // uses FlipSkill's base cost.
            Assert.Equal(new[] { 0f, 10f, 0f, FlipSkill.BaseKiCost },
                new[] { skills.primary, skills.secondary, skills.utility, skills.special }.Select(s => ((CharacterModSkillDef)s.skillDef).BaseKiCostToExecute));
            // The unique skill lives on its own GenericSkill held by the skills handler, not on
            // the SkillLocator; its family holds an empty "None" variant and the super beam.
            SkillFamily unique = PlayerComponent<CharacterModSkillsHandler>().ultimate.skillFamily;
            Assert.Equal("ZenbeUniqueSkillFamily", unique.name);
            Assert.Equal(new[] { "None", "ZenbeSuperBeam" }, unique.variants.Select(v => v.skillDef.skillName));
        }

        [Fact]
        public void RegistryFindsEachCharacterByName()
        {
            Assert.True(CharacterModDataManager.HasCharacterNameData("Vex"));
            Assert.False(CharacterModDataManager.HasCharacterNameData("Commando"));
            CharacterModData vex = CharacterModDataManager.GetCharacterNameData("Vex");
            Assert.Equal(("VexBody", "VexModel", "Vex_Display"), (vex.CharacterPrefabName, vex.CharacterAssetPrefabName, vex.CharacterDisplayName));
            Assert.Equal("VexPrimarySkillFamily", vex.GetCharacterSkillFamilyName(GenericSkillType.Primary));
            // Vex allows the main transformations at indexes 1 through 20.
            Assert.Equal(Enumerable.Range(1, 20), vex.ValidMainTransformationsIndexes);
        }

        [Fact]
        public void PackWithoutTheRequiredComponentsCrashesTheGame()
        {
            // Registration runs inside the base constructor, so a pack whose RegisterComponents
            // adds nothing crashes as soon as it is constructed.
            Assert.Throws<ForcedCrashException>(() => new PackWithoutItsComponents());
        }

        private class PackWithoutItsComponents : SaiyanRegistration
        {
            public PackWithoutItsComponents() : base("Kale") { }
            protected override void RegisterComponents(GameObject mainBody, GameObject displayBody, CharacterModData cmd) { }
        }

        [Fact]
        public void SpawnsInvincibleThroughTheSpawnStateIntoTheMainState()
        {
            // Hurt during spawn does nothing: the spawn state holds HiddenInvincibility, so health
            // stays at maxHealth.
            string shown = Report("lobby", "select Zenbe", "start", "hurt 50");

            Assert.Contains("[sound] transmission", shown);
            Assert.Equal("CharacterModSpawnState", PlayerState);
            Assert.True(Player.HasBuff(RoR2Content.Buffs.HiddenInvincibility));
            Assert.Equal(Player.maxHealth, Player.healthComponent.health);

            // After 1.5 s the body is in the main state and the buff is gone.
            Do("wait 1.5");
            Assert.Equal("CharacterMainState", PlayerState);
            Assert.False(Player.HasBuff(RoR2Content.Buffs.HiddenInvincibility));
        }

        [Fact]
        public void EachSkillKeyEntersThePacksSkillState()
        {
            StartRun();

            Assert.Equal(new[] { "SaiyanMelee", "SaiyanBeam", "KichargeSkill", "FlipSkill" },
                new[] { "Mouse0", "Mouse1", "LeftShift", "R" }.Select(key =>
                {
                    // Each key is held 0.3 s, the state is read while the skill runs, then 2 s
                    // pass so the next key starts from the main state.
                    Do("hold " + key + " 0.3");
                    string state = PlayerState;
                    Do("wait 2");
                    return state;
                }));
        }

        [Fact]
        public void SkillTakesItsKiCostAndIsRefusedWithoutIt()
        {
            StartRun();
            KiHandler ki = PlayerComponent<KiHandler>();

            // One Ki short of the cost leaves the body in the main state.
            ki.SetCurrentKi(FlipSkill.BaseKiCost - 1f);
            Do("R");
            Assert.Equal("CharacterMainState", PlayerState);

            ki.SetCurrentKi(50f);
            Do("R");
            Assert.Equal("FlipSkill", PlayerState);
            // The range allows up to 1 Ki of regen between paying the cost and the read, e.g. 50
            // minus the cost plus at most 1.
            Assert.InRange(ki.GetCurrentKi(), 50f - FlipSkill.BaseKiCost, 50f - FlipSkill.BaseKiCost + 1f);
        }

        [Fact]
        public void UniqueSkillKeyFiresOnlyInAFormWithAUniqueSkill()
        {
            StartRun();

            // In base form V does nothing, since base form has no unique skill.
            Do("V");
            Assert.Equal("CharacterMainState", PlayerState);

            // The second argument is passed as true here and in the other TransformInto calls;
            // after 1 s in form 1, V enters the super beam.
            PlayerComponent<TransformationHandler>().TransformInto(1, true);
            Do("wait 1", "V");
            Assert.Equal("SaiyanSuperBeam", PlayerState);
        }

        [Fact]
        public void JumpsPlayTheirSoundAndTheAirJumpItsAnimation()
        {
            StartRun();
            // RecalculateStats is needed so the raised jump count takes effect before the second
            // Space, which is the air jump.
            Player.baseJumpCount = 2;
            Player.RecalculateStats();

            string shown = Report("Space", "wait 0.2", "Space");

            // Both jumps print the jump sound; the animation read afterwards is the air jump's.
            Assert.Equal(2, shown.Split('\n').Count(line => line.Trim() == "[sound] jump"));
            Assert.StartsWith("Jump", Game.State()["p1 animation"]);
        }

        [Fact]
        public void MainStateTakesTheCameraOverride()
        {
            Do("lobby", "select Zenbe", "start");
            CameraTargetParams camera = PlayerComponent<CameraTargetParams>();
            Vector3 vanilla = camera.currentCameraParamsData.idealLocalCameraPos.value;

            Do("wait 2");

            // At run start the camera holds the vanilla offset of -10; once the main state is
            // reached 2 s later it holds the override of -8.18.
            Assert.Equal(new Vector3(0f, 0f, -10f), vanilla);
            Assert.Equal(new Vector3(0f, 0f, -8.18f), camera.currentCameraParamsData.idealLocalCameraPos.value);
        }

        [Fact]
        public void ModelSwapShowsTheFormsHair()
        {
            StartRun();
            string[] ssjHairs = { "SuperSaiyanHair", "SuperSaiyan3Hair", "UltraInstinctHair", "SuperSaiyanA_Hair", "SuperSaiyanC_Hair" };

            // In base form only the base hair is shown; every Super Saiyan hair variant is hidden.
            Assert.True(ModelPart("Skin_0_BP_HAIR").activeSelf);
            Assert.All(ssjHairs, hair => Assert.False(ModelPart(hair).activeSelf));

            PlayerComponent<TransformationHandler>().TransformInto(1, true);
            // Transforming into form 1 swaps the hair at once, before any wait.
            Assert.False(ModelPart("Skin_0_BP_HAIR").activeSelf);
            Assert.True(ModelPart("SuperSaiyanHair").activeSelf);
        }

        [Fact]
        public void DeathPlaysTheDeathAnimationAndResetsTheForm()
        {
            StartRun();
            PlayerComponent<TransformationHandler>().TransformInto(1, true);
            Do("wait 1");
            Assert.StartsWith("Super Saiyan", Game.State()["p1 form"]);

            // 500 damage is lethal; death plays the death animation, puts the form back to base
            // with the base hair, and the pack prints its fallen message.
            string shown = Report("hurt 500");

            Assert.StartsWith("Death", Game.State()["p1 animation"]);
            Assert.StartsWith("Base Form", Game.State()["p1 form"]);
            Assert.True(ModelPart("Skin_0_BP_HAIR").activeSelf);
            Assert.Contains("[pack] Zenbe has fallen", shown);
        }

        [Fact]
        public void ReadyUpCallsTheSelectedCharactersPackOnly()
        {
            // Only the selected character's pack receives the ready call.
            string shown = Report("lobby", "select Vex", "ready");

            Assert.Contains("[pack] Vex is ready", shown);
            Assert.DoesNotContain("Zenbe is ready", shown);
        }
    }
}
