/*
 * Checks flight for the first player. Holding Space after the jump puts the body into FlightState,
 * which moves it with the aim and the movement keys while draining ki from KiHandler. A key set
 * with Input.SetKey stays pressed across Do waits until it is released. The drain figures checked
 * are net of ki regeneration, which is 2 a second against a max of 100.
 */
using EntityStates;
using NS_ZenbeVex;
using RoR2;
using UnityEngine;
using Xunit;

namespace ZenbeVex.Tests
{
    public class FlightTests : GameTest
    {
        private float Ki => PlayerComponent<KiHandler>().GetCurrentKi();
        private EntityState State => Player.GetComponent<EntityStateMachine>().state;

        [Fact]
        public void HoldingJumpAfterAJumpFliesWithTheAimAndKeysDrainingFourPercentOfMaxKiASecond()
        {
            StartRun();
            // This aim is what makes W carry the body both up and forward in the movement check
            // below.
            Do("aim 0 45");
            Input.SetKey(KeyCode.Space, true);
            Do("wait 0.5");
            Assert.IsType<FlightState>(State);
            Vector3 start = Player.transform.position;
            float ki = Ki;

            Input.SetKey(KeyCode.W, true);
            Do("wait 1");

            Vector3 moved = Player.transform.position - start;
            Assert.True(moved.y > 10f && moved.z > 5f, "moved " + moved);
            // 4 % of 100 max ki is 4 a second; less 2 a second of regeneration, that leaves the
            // net 2 checked here.
            Assert.InRange(ki - Ki, 1.9f, 2.1f);
        }

        [Fact]
        public void SprintBoostsFlightAtTwoAndAHalfTimesTheDrain()
        {
            StartRun();
            Input.SetKey(KeyCode.Space, true);
            Input.SetKey(KeyCode.W, true);
            Do("wait 0.5");
            float ki = Ki;

            Input.SetKey(KeyCode.LeftControl, true);
            Do("wait 1");

            // Sprinting drains 2.5 × 4 = 10 a second; less 2 of regeneration, about 8 is lost in
            // the second.
            Assert.InRange(ki - Ki, 7.8f, 8.2f);
        }

        [Fact]
        public void ReleasingJumpEndsFlightAndTheBodyFalls()
        {
            StartRun();
            // "hold" presses Space and W for one second and then releases them, so the waits below
            // start with jump already released.
            Do("hold Space+W 1");

            Do("wait 0.1");
            Assert.IsType<CharacterMainState>(State);
            float height = Player.transform.position.y;
            Do("wait 0.2");
            Assert.True(Player.transform.position.y < height);
        }

        [Fact]
        public void RunningOutOfKiEndsFlightWhichStaysEndedWhileKiIsLowAndTheBodyFalls()
        {
            StartRun();
            // At a net loss of 2 a second, 3 ki lasts 1.5 s, counting the 0.5 s wait below.
            PlayerComponent<KiHandler>().SetCurrentKi(3f);
            Input.SetKey(KeyCode.Space, true);
            Input.SetKey(KeyCode.W, true);
            Do("aim 0 45", "wait 0.5");
            Assert.IsType<FlightState>(State);

            // net 2 ki a second: empty after 1.5 s, then regenerating while jump is still held in the air
            Do("wait 1.5");
            Assert.IsType<CharacterMainState>(State);
            // After ki hits zero, the last 0.5 s regenerates at 2 a second, which leaves about 1.
            Assert.InRange(Ki, 0.5f, 1.5f);
            float height = Player.transform.position.y;
            Do("wait 0.5");
            // Jump is still held, yet at this ki flight does not resume, and the body drops more
            // than 1 unit in 0.5 s.
            Assert.IsType<CharacterMainState>(State);
            Assert.True(Player.transform.position.y < height - 1f);
        }
    }
}
