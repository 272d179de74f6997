using UnityEngine;

namespace NS_ZenbeVex
{
    // Fly by holding Jump: starts the FlightState when jump is held in the air from the main state, and hovers
    // in the air during the skill states that allow it
    public class FlightHandler : CharacterModComponent
    {
        private KiHandler m_kiHandler;

        // After running out of ki, flight can't start again until the body lands or has ki for flight again
        private bool m_isFlightBlocked = false;

        protected override void Awake()
        {
            base.Awake();
            m_kiHandler = GetComponent<KiHandler>();
        }

        public void EndFlight(bool forced)
        {
            if (forced)
            {
                m_isFlightBlocked = true;
            }

            if (GetEntityStateMachine().state is FlightState)
            {
                GetEntityStateMachine().SetNextStateToMain();
            }
        }

        private bool HasKiForFlight()
        {
            // Once blocked, flight in the air needs max ki times the flight drain rate, not just
            // any ki above zero.
            return m_kiHandler != null && m_kiHandler.GetCurrentKi() >= m_kiHandler.GetMaxKi() * FlightState.GetFlightKiDrainRatePercent();
        }

        protected override void InternalUpdate()
        {
            // Flight starts and hovers only on the authority, and only with every component
            // present.
            if (!IsAuthority() || GetCharacterMotor() == null || GetInputBank() == null || m_kiHandler == null)
            {
                return;
            }

            // Landing lifts the block even with empty ki. Getting back to the flight threshold
            // also lifts it.
            if (m_isFlightBlocked && (GetCharacterMotor().isGrounded || HasKiForFlight()))
            {
                m_isFlightBlocked = false;
            }

            // Held on from the press that jumped, or pressed again in the air
            bool isHoldingJumpInAir = GetInputBank().jump.down && !GetInputBank().jump.justPressed && !GetCharacterMotor().isGrounded;

            // Only the main state can turn into flight. Skill states fall through to the hover
            // branch.
            if (isHoldingJumpInAir && !m_isFlightBlocked && m_kiHandler.GetCurrentKi() > 0.0f && IsInMainState())
            {
                FlightState flightState = new FlightState();
                flightState.m_flightHandler = this;
                GetEntityStateMachine().SetState(flightState);
            }
            else if (isHoldingJumpInAir && m_kiHandler.GetCurrentKi() > 0.0f && GetEntityStateMachine().state is CharacterModSkillState skillState && skillState.m_allowHover)
            {
                // Hover ignores m_isFlightBlocked, so after a forced end it still works while any
                // ki is left, in states with m_allowHover.
                Hover();
            }
        }

        // Holds the body's height while draining ki at the hover rate
        private void Hover()
        {
            Vector3 velocity = GetCharacterMotor().velocity;
            // Only downward speed is removed, so a rising body keeps rising.
            velocity.y = Mathf.Max(velocity.y, 0.0f);
            GetCharacterMotor().velocity = velocity;

            // Scaled by deltaTime: with 100 max ki and a rate of 0.1, one second of hover drains
            // 10 ki.
            m_kiHandler.AddCurrentKi(-m_kiHandler.GetMaxKi() * FlightState.GetHoverKiDrainRatePercent() * Time.deltaTime);
        }
    }
}
