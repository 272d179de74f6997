/*
 * Checks the menu behaviour for the pack's survivors. This covers the Overview tab renamed
 * Transformations and the roster of chosen forms in Game.State()["roster"]. It also covers the
 * tab's form list, the extra list for adding forms, and the mannequin preview with its tooltip.
 * The loadout panel and skins, the title screen display, the in-game UI on pause and the outro
 * music are tested too. Helpers find list entries under the CharacterSelectUI root and mannequin
 * parts under MainPlugin.GetDisplayInstance(0). The tests search the lines Do returns for "[ui]",
 * "[screen]" and "[sound]" entries, where a "(gone)" suffix marks one that was hidden.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Example;
using NS_ZenbeVex;
using RoR2;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ZenbeVex.Tests
{
    public class MenuTests : GameTest
    {
        private const string DefaultRoster = "BASE, SSJ, SSJ2, SSJ3, SSG, SSB, UI, KKN, KK, KKx3, KKx10, KKx20, KKx100";
        /// <summary>
        /// Each click takes whichever form is first in the extra list at the time, since an added
        /// form leaves that list.
        /// </summary>
        private const string FirstExtraForm = "click ExtraTransformationList_Content/TransformationListElement_0/Background";

        private string Roster => Game.State()["roster"];

        // "<title> <unlock level>" of each entry of the Transformations tab's list (or of the extra list)
        private static List<string> Listed(string content) =>
            Entries(content).Select(e => TextOf(e, "TransformationTitleText") + " " + TextOf(e, "UnlockLevelText")).ToList();

        private static IEnumerable<Transform> Entries(string content) =>
            Engine.AllGameObjects().First(g => g.name == content && g.transform.root.name == "CharacterSelectUI").transform.Cast<Transform>();

        private static string TextOf(Transform t, string name) => MainPlugin.FindTransformRecursive(t, name).GetComponent<Text>().text;

        private static GameObject Mannequin(string part) => MainPlugin.FindTransformRecursive(MainPlugin.GetDisplayInstance(0).transform, part).gameObject;

        /// <summary>
        /// The eye mesh's first shared material, compared by reference with a form's eye material.
        /// </summary>
        private static Material MannequinEyes => Mannequin("Skin_0_BP_EYES").GetComponent<Renderer>().sharedMaterials[0];

        private static List<string> Auras => Engine.AllGameObjects().Where(g => g.name.StartsWith("Aura_") && g.transform.root.name == "MannequinDiorama").Select(g => g.name).ToList();

        private static MainTransformationState Form(string name) => (MainTransformationState)TransformationBank.FindLoadedTransformation(name);

        [Fact]
        public void ChoosingThePacksSurvivorRenamesOverviewToTransformationsAndResetsTheRosterToThePacksDefault()
        {
            Do("lobby");
            string shown = string.Join("\n", Do("select Zenbe"));

            Assert.Contains("[ui] ButtonText: Transformations", shown);
            Assert.Equal("Zenbe (mod)", Game.State()["character select"]);
            Assert.Equal(DefaultRoster, Roster);

            // After a removal, selecting Vex gives the default roster back, so switching survivor
            // discards the edit.
            Do("click Remove_Button", "select Vex");
            Assert.Equal(DefaultRoster, Roster);
        }

        [Fact]
        public void TransformationsTabListsTheChosenFormsAndPreviewsTheClickedOneOnTheMannequinWithItsTooltip()
        {
            string selected = string.Join("\n", Do("lobby", "select Zenbe"));
            Assert.Contains("[ui] Tooltip_main_skill_name_text: ZenbeSuperBeam", selected);
            // The list shows the five forms after BASE, and index 2 is Super Saiyan 3, which
            // unlocks at 15.
            Assert.Equal(new[] { "Super Saiyan 4", "Super Saiyan 2 10", "Super Saiyan 3 15", "Super Saiyan God 20", "Super Saiyan Blue 28" }, Listed("TransformationList_Content"));

            string shown = string.Join("\n", Do("click TransformationListElement_2/Background"));

            Assert.True(Mannequin("SuperSaiyan3Hair").activeSelf);
            Assert.False(Mannequin("SuperSaiyanHair").activeSelf);
            Assert.False(Mannequin("Skin_0_BP_HAIR").activeSelf);
            // Besides the hair swap, the mannequin's eyes take the very material the Super Saiyan
            // 3 form holds.
            Assert.Same(Form("Super Saiyan 3").GetEyeMaterial(), MannequinEyes);
            // Only the Super Saiyan 3 aura is present, so the preview replaced any earlier aura
            // rather than adding to it.
            Assert.Equal(new[] { "Aura_SSJ3_FX(Clone)" }, Auras);
            Assert.Contains("[ui] Tooltip_main_transformation_name_text: Super Saiyan 3", shown);
            Assert.Contains("Unlocks At <color=#03f4fc>15 Total Mastery Levels</color>", shown);
        }

        [Fact]
        public void TooltipShowsTheUniqueSkillsNameAndDescriptionInTheCurrentLanguage()
        {
            RoR2.Skills.SkillDef superBeam = RoR2.Skills.SkillCatalog.GetSkillDef(RoR2.Skills.SkillCatalog.FindSkillIndexByName("ZenbeSuperBeam"));
            // With the tokens given English strings, the tooltip shows the looked-up text, not the
            // skill's own name.
            superBeam.skillNameToken = "ZENBE_SUPERBEAM_NAME";
            superBeam.skillDescriptionToken = "ZENBE_SUPERBEAM_DESC";
            Language.english.SetStringByToken("ZENBE_SUPERBEAM_NAME", "Super Beam");
            Language.english.SetStringByToken("ZENBE_SUPERBEAM_DESC", "A Super Saiyan's beam.");

            string shown = string.Join("\n", Do("lobby", "select Zenbe"));

            Assert.Contains("[ui] Tooltip_main_skill_name_text: Super Beam", shown);
            Assert.Contains("[ui] Tooltip_main_skill_text: A Super Saiyan's beam.", shown);
        }

        [Fact]
        public void RemoveTakesTheSelectedFormOffTheRunsRoster()
        {
            Do("lobby", "select Zenbe", "click TransformationListElement_1/Background", "click Remove_Button");

            // Entry 1 is Super Saiyan 2; once removed, it is gone from both the list and the
            // runtime forms of the started run.
            Assert.DoesNotContain("Super Saiyan 2 10", Listed("TransformationList_Content"));
            Do("start", "wait 1");
            var run = Enumerable.Range(0, TransformationBank.GetRuntimeTransformationsCount()).Select(i => TransformationBank.GetRuntimeTransformationState(i).GetName()).ToList();
            Assert.Contains("Super Saiyan 3", run);
            Assert.DoesNotContain("Super Saiyan 2", run);
        }

        [Fact]
        public void ShowMoreListsTheFormsLeftAndClickingOneAddsItInPowerOrder()
        {
            Do("lobby", "select Zenbe", "click ShowMore_Button");
            // The pack's valid main forms are loaded indexes 1..20; 1..6 are on the default roster
            List<string> left = Enumerable.Range(7, 14).Select(i => TransformationBank.GetLoadedTransformation(i).GetDisplayName()).ToList();
            // Both sides are sorted by name because the order of the extra list is not checked.
            Assert.Equal(left.OrderBy(n => n), Entries("ExtraTransformationList_Content").Select(e => TextOf(e, "TransformationTitleText")).OrderBy(n => n));

            string shown = string.Join("\n", Do(FirstExtraForm));

            Assert.Contains("[screen] Added Super Saiyan Rage!", shown);
            // SSRg is placed between SSG and SSB rather than at the end.
            Assert.Equal("BASE, SSJ, SSJ2, SSJ3, SSG, SSRg, SSB, UI, KKN, KK, KKx3, KKx10, KKx20, KKx100", Roster);
            Assert.Contains("Super Saiyan Rage 24", Listed("TransformationList_Content"));
            Assert.DoesNotContain("Super Saiyan Rage 24", Listed("ExtraTransformationList_Content"));
        }

        [Fact]
        public void AddingIsRefusedOnceTheRosterHoldsEighteenForms()
        {
            Do("lobby", "select Zenbe", "click ShowMore_Button");
            for (int i = 0; i < 12; i++) Do(FirstExtraForm);
            string full = Roster;
            // Six default main forms plus twelve added ones make 18, with two forms still left in
            // the extra list.
            Assert.Equal(18, TransformationBank.GetChosenRuntimeMainTransformationIndexesCount(false, true));

            Assert.Contains("  [screen] Max Transformations Reached!", Do(FirstExtraForm));
            // The refused click leaves the roster string unchanged.
            Assert.Equal(full, Roster);
        }

        [Fact]
        public void LeavingTheTabRevertsTheMannequinToBaseForm()
        {
            Do("lobby", "select Zenbe");
            Assert.True(Mannequin("SuperSaiyanHair").activeSelf);

            Do("tab 2");

            // Tab 2 leaves the Transformations tab, so the mannequin's Super Saiyan hair goes back
            // to the base hair.
            Assert.False(Mannequin("SuperSaiyanHair").activeSelf);
            Assert.True(Mannequin("Skin_0_BP_HAIR").activeSelf);
            Assert.Same(Form("Base Form").GetEyeMaterial(), MannequinEyes);
            Assert.Empty(Auras);
            Assert.Empty(Listed("TransformationList_Content"));
        }

        [Fact]
        public void ChoosingAnotherSurvivorGivesBackOverviewAndHidesTheTab()
        {
            Do("lobby", "select Zenbe");
            string shown = string.Join("\n", Do("select Commando"));

            Assert.Contains("[ui] ButtonText: Overview", shown);
            // The list entries are cleared on the switch, so the first entry's title is reported
            // as gone.
            Assert.Contains("[ui] TransformationTitleText: Super Saiyan (gone)", shown);
            Assert.Equal("Commando", Game.State()["character select"]);
        }

        [Fact]
        public void LoadoutPanelShowsPrimaryToSpecialAndTheSkins()
        {
            string shown = string.Join("\n", Do("lobby", "select Zenbe", "tab 2"));

            // Only visible slot labels are taken, in display order.
            List<string> rows = Scenes.VisibleTexts().Where(t => t.StartsWith("SlotLabel: ")).ToList();
            Assert.Equal(new[] { "SlotLabel: Primary", "SlotLabel: Secondary", "SlotLabel: Utility", "SlotLabel: Special", "SlotLabel: Skin" }, rows);
            Assert.Contains("[ui] Label: ZenbeFlip", shown);
            Assert.Contains("[ui] Label: Training Gi", shown);
        }

        [Fact]
        public void ChosenSkinShowsItsSkinOnTheMannequinAndTheBody()
        {
            Do("lobby", "select Zenbe", "tab 2", "skin 1");

            Assert.True(Mannequin("Skin_1").activeSelf);
            Assert.False(Mannequin("Skin_0").activeSelf);

            Do("start", "wait 1");
            Transform model = Player.GetComponent<ModelLocator>().modelTransform;
            Assert.True(MainPlugin.FindTransformRecursive(model, "Skin_1").gameObject.activeSelf);
            Assert.False(MainPlugin.FindTransformRecursive(model, "Skin_0").gameObject.activeSelf);
        }

        [Fact]
        public void ChoosingASkinKeepsTheEditedRoster()
        {
            Do("lobby", "select Zenbe", "click Remove_Button");
            string edited = Roster;

            // A round trip through the loadout tab and a skin change comes back to tab 0 with the
            // removal kept.
            Do("tab 2", "skin 1", "tab 0");

            Assert.Equal(edited, Roster);
            // Without this, the equality above could pass on an unedited roster.
            Assert.NotEqual(DefaultRoster, edited);
        }

        [Fact]
        public void TitleMenuShowsThePacksCharactersOnlyWhenTheDisplayIsEnabled()
        {
            Transform zenbe = Engine.AllGameObjects().Single(g => g.name == "Zenbe_Display(Clone)").transform;
            // The title display is placed at (6, -6, 30) with four times the normal scale.
            Assert.Equal(new Vector3(6f, -6f, 30f), zenbe.position);
            Assert.Equal(Vector3.one * 4f, zenbe.localScale);
            Assert.Contains(Engine.AllGameObjects(), g => g.name == "Vex_Display(Clone)");

            string cfg = File.ReadAllText(Game.Host.ConfigFilePath);
            File.WriteAllText(Game.Host.ConfigFilePath, cfg.Replace("Enable Menu Character Display = True", "Enable Menu Character Display = False"));
            // A second Game on the same config directory reads the edited file; with the display
            // off, neither _Display clone is created.
            new Game(Game.Host.ConfigDir).Start();

            Assert.DoesNotContain(Engine.AllGameObjects(), g => g.name.EndsWith("_Display(Clone)"));
        }

        [Fact]
        public void PausingHidesTheInGameUIAndResumingShowsIt()
        {
            StartRun();
            Do("F1");

            List<string> paused = Do("pause");
            Assert.False(MainPlugin.ShowInGameUI);
            // Pausing hides the ki text and the "Tutorials Disabled" screen text that followed F1.
            Assert.Contains("  [ui] KiText: 100 / 100 (gone)", paused);
            Assert.Contains("  [screen] Tutorials Disabled (gone)", paused);

            List<string> resumed = Do("wait 1", "resume");
            Assert.True(MainPlugin.ShowInGameUI);
            Assert.Contains("  [ui] KiText: 100 / 100", resumed);
            Assert.Contains("  [screen] Tutorials Disabled", resumed);
        }

        [Fact]
        public void OutroPlaysItsMusicFor38SecondsWithTheGamesMusicPaused()
        {
            StartRun();

            List<string> shown = Do("outro");
            Assert.Contains("  [sound] outro_music", shown);
            Assert.Contains("  [sound] Pause_Music", shown);

            // Unpause_Music is not sent within 37 s of the outro's start but comes by 38.5 s, so
            // the game's music stays paused for about 38 s.
            Assert.DoesNotContain("  [sound] Unpause_Music", Do("wait 37"));
            Assert.Contains("  [sound] Unpause_Music", Do("wait 1.5"));
        }

        [Fact]
        public void OutroKeepsTheGamesMusicForAnotherSurvivor()
        {
            StartRun("Commando");

            List<string> shown = Do("outro", "wait 1");

            // For Commando, neither the outro music nor the pause of the game's music is sent.
            Assert.DoesNotContain("  [sound] outro_music", shown);
            Assert.DoesNotContain("  [sound] Pause_Music", shown);
        }
    }
}
