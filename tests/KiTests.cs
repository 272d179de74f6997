/*
 * Checks ki as held by KiHandler: skill costs, regeneration of 2 a second, drain from a main
 * transformation, the lock, mastery, ammo packs, the utility charge, legacy item integration, and
 * a doppelganger whose AI drivers depend on ki. Values are read from KiHandler and from the texts
 * under the HUD's UI_KiBar element, found by child name with MainPlugin.FindTransformRecursive.
 * The ranges in the assertions allow for the regeneration that runs during each command and wait.
 */
using System.Linq;
using NS_ZenbeVex;
using R2API.Utils;
using RoR2;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ZenbeVex.Tests
{
    public class KiTests : GameTest
    {
        private float Ki => PlayerComponent<KiHandler>().GetCurrentKi();
        /// <summary>
        /// The state's type name is compared as a string, so the tests can name states such as
        /// FlipSkill and KichargeSkill.
        /// </summary>
        private string State => Player.GetComponent<EntityStateMachine>().state.GetType().Name;

        private static Transform KiBar => UIManager.Get().FindHUDUIElement("UI_KiBar").GetUIGO().transform;
        private static string HudText(string name) => MainPlugin.FindTransformRecursive(KiBar, name).GetComponent<Text>().text;

        // With every form unlocked, C transforms into Super Saiyan (drain 9/s) after its cutscene
        private void TransformIntoSuperSaiyan()
        {
            // A multiplier of 0 unlocks every form, so C can transform without any mastery.
            MainPlugin.Config_TransformationTotalMasteryUnlockMult.Value = 0f;
            Do("C", "wait 3");
            Assert.Equal("Super Saiyan", PlayerComponent<TransformationHandler>().GetCurrentTransformationState(ETransformationType.MAIN).GetDisplayName());
        }

        [Fact]
        public void ASkillNeedsTheKiItCostsAndSpendsItWhenItRuns()
        {
            StartRun();
            PlayerComponent<KiHandler>().SetCurrentKi(15f);

            // 15 ki is below R's cost, so the skill does not start and ki only regenerates a
            // little.
            Do("R");
            Assert.Equal("CharacterMainState", State);
            Assert.InRange(Ki, 15f, 16f);

            PlayerComponent<KiHandler>().SetCurrentKi(25f);
            Do("R");
            Assert.Equal("FlipSkill", State);
            // 25 less the cost of 20 leaves 5, plus a little regeneration.
            Assert.InRange(Ki, 5f, 6f);
        }

        [Fact]
        public void KiRegeneratesTwoASecondAndAMainFormDrainsItShowingTheNetRegenOnTheBar()
        {
            StartRun();
            PlayerComponent<KiHandler>().SetCurrentKi(50.5f);
            Do("wait 2");
            // 50.5 + 2 × 2 = 54.5; the bar shows it without decimals.
            Assert.InRange(Ki, 54.3f, 54.7f);
            Assert.Equal("54 / 100", HudText("KiText"));
            Assert.Equal("+2.0/s", HudText("KiRegenText"));

            TransformIntoSuperSaiyan();
            float before = Ki;
            Do("wait 2");
            // Super Saiyan drains 9 a second; with 2 of regeneration that is a net 7, so 14 over
            // two seconds, matching "-7.0/s".
            Assert.InRange(before - Ki, 13.8f, 14.2f);
            Assert.Equal("-7.0/s", HudText("KiRegenText"));
        }

        [Fact]
        public void ADrainPastZeroStopsAtZeroAndTheFormRevertsThere()
        {
            StartRun();
            TransformIntoSuperSaiyan();
            // At a net 7 a second, 3 ki reaches zero within the first half of the wait.
            PlayerComponent<KiHandler>().SetCurrentKi(3f);

            Do("wait 1");

            Assert.Equal("Base Form", PlayerComponent<TransformationHandler>().GetCurrentTransformationState(ETransformationType.MAIN).GetDisplayName());
            // Ki stops at zero, then regenerates for the rest of the second, so it ends between 0
            // and 2.
            Assert.InRange(Ki, 0f, 2f);
        }

        [Fact]
        public void LockedKiNeitherSpendsNorRegenerates()
        {
            StartRun();
            KiHandler ki = PlayerComponent<KiHandler>();
            ki.SetCurrentKi(50f);
            ki.SetLockCurrentKi(true);

            Do("R", "wait 1");
            // With the lock on, neither R's cost nor a second of regeneration moves the value off
            // exactly 50.
            Assert.Equal(50f, Ki);

            ki.SetLockCurrentKi(false);
            Do("wait 1");
            // Unlocked again, regeneration resumes at 2 a second: 50 becomes about 52.
            Assert.InRange(Ki, 51.8f, 52.2f);
        }

        [Fact]
        public void ALevelOfBaseFormMasteryRaisesMaxKiAndRegen()
        {
            StartRun();
            // the experience for the next level of Base Form mastery (the mod's F9 debug key)
            TransformationBank.GetRuntimeTransformationState(0).RuntimeValues.DEBUG_LevelUp();

            Do("wait 0.5");

            // One mastery level raises max ki from 100 to 120 and regeneration from 2.0 to 2.1 a
            // second.
            Assert.Equal(120f, PlayerComponent<KiHandler>().GetMaxKi());
            Assert.Equal("+2.1/s", HudText("KiRegenText"));
        }

        [Fact]
        public void AnAmmoPackRefillsAThirdOfMaxKi()
        {
            StartRun();
            PlayerComponent<KiHandler>().SetCurrentKi(20f);

            Do("ammo");

            // A third of 100 max ki is 33.3, so 20 becomes about 53.3.
            Assert.InRange(Ki, 53f, 53.5f);
        }

        [Fact]
        public void HoldingUtilityChargesKiAFifthOfMaxASecondWithArmorThenReleasingReturnsToMain()
        {
            StartRun();
            PlayerComponent<KiHandler>().SetCurrentKi(0f);

            Input.SetKey(KeyCode.LeftShift, true);
            Do("wait 1");
            Assert.Equal("KichargeSkill", State);
            // Charging sets armor to 100, and releasing returns it to 0.
            Assert.Equal(100f, Player.armor);
            float charged = Ki;
            Do("wait 1");
            // A fifth of 100 is 20 a second, plus 2 of regeneration, so ki rises about 22 a second
            // while the key is held.
            Assert.InRange(Ki - charged, 21.8f, 22.2f);

            Input.SetKey(KeyCode.LeftShift, false);
            Do("wait 0.5");
            Assert.Equal("CharacterMainState", State);
            Assert.Equal(0f, Player.armor);
        }

        [Fact]
        public void LegacyItemIntegrationLowersCostsWithCooldownsAndAddsPurityRegenOnlyWhenEnabled()
        {
            StartRun();
            // With integration off, neither the halved cooldown scale nor the two LunarBadLuck
            // change anything: R still costs 20, so 50 becomes 30.
            Player.skillLocator.special.cooldownScale = 0.5f;
            Do("give LunarBadLuck 2");

            PlayerComponent<KiHandler>().SetCurrentKi(50f);
            Do("R");
            Assert.InRange(Ki, 30f, 30.5f);
            Assert.Equal("+2.0/s", HudText("KiRegenText"));

            MainPlugin.Config_EnableLegacyItemIntegration.Value = true;
            Do("wait 3");
            PlayerComponent<KiHandler>().SetCurrentKi(50f);
            Do("R");
            // With integration on, the cost is halved by the 0.5 cooldown scale, so 50 becomes 40,
            // and regeneration reads 6.0 instead of 2.0.
            Assert.InRange(Ki, 40f, 40.8f);
            Assert.Equal("+6.0/s", HudText("KiRegenText"));
        }

        [Fact]
        public void ExtraSkillChargesGrantBonusKiThatFillsTheOverflowBar()
        {
            MainPlugin.Config_EnableLegacyItemIntegration.Value = true;
            StartRun();
            // two charges more than the skill's own, as two Backup Magazines give
            Player.skillLocator.special.SetPropertyValue("maxStock", 3);

            Do("hold LeftShift 2", "wait 0.5");

            // The two extra charges give 20 bonus ki, so ki reaches 120 over the max of 100 and
            // the overflow image is completely full.
            Assert.Equal("+20", HudText("BonusKiText"));
            Assert.Equal(120f, Ki);
            Assert.Equal("120 / 100", HudText("KiText"));
            Assert.Equal(1f, MainPlugin.FindTransformRecursive(KiBar, "KiBar_Overflow").GetComponent<Image>().fillAmount);
        }

        [Fact]
        public void ADoppelgangersLowKiDriverIsSkippedOutsideItsKiRange()
        {
            StartRun();
            // its drivers: melee within 10 m, and a chase at most 10 % ki; it lands 20 m away
            Do("invade", "wait 2");
            CharacterBody doppelganger = Example.Game.Enemies().Single();
            Vector3 start = doppelganger.transform.position;

            Do("wait 1");
            // At full ki and 20 m away, neither driver applies, so the doppelganger stays where it
            // landed.
            Assert.Equal(start, doppelganger.transform.position);

            // At 0 ki the chase driver applies, and within a second it closes in by more than 3 m.
            doppelganger.GetComponent<KiHandler>().SetCurrentKi(0f);
            Do("wait 1");
            Assert.True(Vector3.Distance(doppelganger.transform.position, Player.transform.position) < Vector3.Distance(start, Player.transform.position) - 3f);
        }
    }
}
