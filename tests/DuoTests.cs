/*
 * Drives a two-player run through Game.Do commands and checks the duo skill's handshake. One
 * player's V puts their body into DuoRequestSkill, and a V from the partner inside the window puts
 * both bodies into their duo beam states, with the requester as leader. Once the duo is used, the
 * "duo widget" value in Game.State turns hidden. StateOf reads each player's current EntityState
 * and DuoWidget reads the widget text. The tests also cover the timeout, a late answer, the
 * once-per-stage limit and a partner who shares no duo.
 */
using System.Collections.Generic;
using System.Linq;
using EntityStates;
using Example.Pack;
using NS_ZenbeVex;
using RoR2;
using Xunit;

namespace ZenbeVex.Tests
{
    public class DuoTests : GameTest
    {
        /// <summary>
        /// Player 0 is the first, requesting player and player 1 the partner; the state comes from
        /// that body's EntityStateMachine.
        /// </summary>
        private static EntityState StateOf(int player) => Example.Game.PlayerBody(player).GetComponent<EntityStateMachine>().state;

        /// <summary>
        /// Null when Game.State has no "duo widget" key, so a comparison with "shown" or "hidden"
        /// fails instead of throwing.
        /// </summary>
        private string DuoWidget => Game.State().TryGetValue("duo widget", out string shown) ? shown : null;

        // Zenbe for the first player, Vex for the second, both in their main state
        private void StartDuoRun() => Do("lobby", "select Zenbe", "start", "wait 2", "player2 Vex", "wait 2");

        [Fact]
        public void AnAnswerWithinTwoSecondsStartsTheDuoOnBothAndTheLeadersBeamHitsAnEnemyInFront()
        {
            StartDuoRun();
            Assert.Equal("shown", DuoWidget);

            // Only the requester changes state; the partner stays in CharacterMainState until it
            // answers.
            Do("V");
            Assert.IsType<DuoRequestSkill>(StateOf(0));
            Assert.IsType<CharacterMainState>(StateOf(1));

            // 1.5 s is inside the two-second window, so the answer is accepted: the requester
            // leads (m_isLeader true) and the answering body follows.
            Do("wait 1.5", "p2 V");
            Assert.True(Assert.IsType<ZenbeDuoKamehameha>(StateOf(0)).m_isLeader);
            Assert.False(Assert.IsType<VexDuoGalickGun>(StateOf(1)).m_isLeader);
            Assert.Equal("hidden", DuoWidget);

            var hitBy = new List<UnityEngine.GameObject>();
            // The hook records each hit's attacker before calling the original TakeDamage, so the
            // test can tell whose beam landed.
            On.RoR2.HealthComponent.TakeDamage += (orig, self, info) => { hitBy.Add(info.attacker); orig(self, info); };
            Do("wait 5.8");
            Assert.IsType<BaseBeamFireSkillState>(StateOf(0));
            List<string> shown = Do("spawn");

            // "spawn" lists the bodies; an indented LemurianBody line ending in "health: dead"
            // shows the enemy in front was killed.
            Assert.Contains(shown, line => line.StartsWith("  LemurianBody") && line.EndsWith("health: dead"));
            Assert.Contains(Player.gameObject, hitBy);
        }

        [Fact]
        public void AnUnansweredRequestTimesOutAndRefundsTheUse()
        {
            StartDuoRun();

            // 2.1 s passes the two-second window, so the request lapses back to the main state.
            Do("V", "wait 2.1");

            Assert.IsType<CharacterMainState>(StateOf(0));
            Assert.Equal("shown", DuoWidget);
            // The immediate second request shows that the lapsed one did not use up the stage's
            // duo.
            Do("V");
            Assert.IsType<DuoRequestSkill>(StateOf(0));
        }

        [Fact]
        public void AnAnswerAfterTheTimeoutStartsNoDuoButARequestOfItsOwn()
        {
            StartDuoRun();

            // The late answer finds no open request, so it opens one of its own and
            // m_duoSkillAccepted stays false.
            Do("V", "wait 2.1", "p2 V");

            Assert.IsType<CharacterMainState>(StateOf(0));
            Assert.IsType<DuoRequestSkill>(StateOf(1));
            Assert.False(Example.Game.PlayerBody(1).GetComponent<DuoSkillHandler>().m_duoSkillAccepted);
        }

        [Fact]
        public void AfterTheDuoVDoesNothingUntilTheNextStage()
        {
            StartDuoRun();
            // The nine seconds let the whole duo finish before V is tried again.
            Do("V", "p2 V", "wait 9");
            Assert.IsType<CharacterMainState>(StateOf(0));

            Do("V", "p2 V");
            Assert.IsType<CharacterMainState>(StateOf(0));
            Assert.IsType<CharacterMainState>(StateOf(1));
            Assert.Equal("hidden", DuoWidget);

            // A new stage gives the use back, and the widget is shown again after two seconds.
            Do("stage", "wait 2");
            Assert.Equal("shown", DuoWidget);
            Do("V");
            Assert.IsType<DuoRequestSkill>(StateOf(0));
        }

        [Fact]
        public void WithoutAPartnerSharingTheDuoVDoesNothing()
        {
            StartRun("Zenbe");
            // Commando shares no duo with Zenbe, so the list of potential duo skills is empty and
            // the widget stays hidden.
            Do("player2 Commando", "wait 2");

            Do("V");

            Assert.IsType<CharacterMainState>(StateOf(0));
            Assert.Equal("hidden", DuoWidget);
            Assert.Empty(PlayerComponent<DuoSkillHandler>().GetPotentialDuoSkills());
        }
    }
}
