/*
 * Flies the character while the state runs, on the authoritative instance only: gravity is
 * switched off on entry and restored on exit. Each fixed tick turns the move input and the aim
 * pitch into a clamped velocity, picks the forward, halt or idle flight animation and starts or
 * stops the looping flight sound. It also drains Ki over time. Boosting is kept in
 * characterBody.isSprinting and toggled by sprint presses, and every change goes through
 * SetIsBoosting so the boost sounds and the boost FX follow it. Flight ends through
 * m_flightHandler when jump is released or when Ki reaches zero.
 */
using EntityStates;
using RoR2;
using UnityEngine;

namespace NS_ZenbeVex
{
    public class FlightState : CharacterModSkillState
    {
        /// <summary>
        /// The Ki fraction drained per second while flying is the base rate times the configured
        /// multiplier, so a multiplier of 2 doubles the drain.
        /// </summary>
        public static float GetFlightKiDrainRatePercent() { return m_flightKiDrainRatePercent * MainPlugin.Config_FlightKiDrainMult.Value; }
        public static float GetHoverKiDrainRatePercent() { return m_hoverKiDrainRatePercent * MainPlugin.Config_FlightKiDrainMult.Value; }

        private string m_flightIdle_animStateName = "Flight_Idle";
        private string m_flightForward_animStateName = "Flight_Forward";
        private string m_flightHalt_animStateName = "Flight_Halt";

        // Percentage
        private static float m_flightKiDrainRatePercent = KingUtil.PercentToMult(4);
        /// <summary>
        /// The hover rate is half the flight rate before the same multiplier is applied;
        /// GetHoverKiDrainRatePercent exposes it.
        /// </summary>
        private static float m_hoverKiDrainRatePercent = KingUtil.PercentToMult(2);

        private KiHandler m_kiHandler;
        /// <summary>
        /// Never assigned in this class, yet FixedUpdate calls it without a null check, so whoever
        /// creates the state must set it before the first tick.
        /// </summary>
        public FlightHandler m_flightHandler;
        private GameObject m_currentFlightFX;

        private uint m_currentFlightSound;
        private uint m_currentFlightBoostSound;

        /// <summary>
        /// Applied only to the x and z components of the velocity, so boosting speeds up horizontal
        /// travel but not climbing or diving.
        /// </summary>
        private const float m_boostSpeedMult = 1.33f;

        public override void OnEnter()
        {
            base.OnEnter();

            // Non-authority instances skip all setup, and FixedUpdate and OnExit bail out the same
            // way, so fields such as m_kiHandler stay unset on those instances.
            if (!isAuthority)
            {
                return;
            }

            // Balanced by RemoveGravityDisableCounter in OnExit; without the pair, gravity would
            // stay off after flight.
            AddGravityDisableCounter();

            m_kiHandler = GetComponent<KiHandler>();

            m_currentFlightFX = MainPlugin.SpawnFX(BaseAssets.FlightFX, Vector3.zero, Quaternion.identity, -1);
            if (m_currentFlightFX != null)
            {
                // The FX is spawned hidden; OnBoostChanged shows it only while boosting.
                m_currentFlightFX.SetActive(false);
            }

            PlaySkillAnimation(m_flightIdle_animStateName, 0.25f);
            MainPlugin.PlaySoundEvent(base.gameObject, BaseSounds.flight_halt);

            // forceOnChange runs OnBoostChanged even when the sprint flag is unchanged, so
            // entering flight while sprinting starts the boost sounds and shows the FX at once.
            SetIsBoosting(characterBody.isSprinting, true);
        }

        public override void Update()
        {
            base.Update();

            if (!isAuthority)
            {
                return;
            }

            // Both flags are cleared every frame before the shared input pass below runs.
            jumpInputReceived = false;
            sprintInputReceived = false;

            // Note: This causes the NRE warning messages
            MainPlugin.MainStatePerformInputs_Hack(inputBank, skillLocator, outer, isAuthority, true, true, true, true, true);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            if (!isAuthority)
            {
                return;
            }

            jumpInputReceived = false;
            sprintInputReceived = false;

            // When this call returns true, the movement, animation, sound and Ki drain below are
            // skipped for this tick.
            if (MainPlugin.MainStatePerformInputs_Hack(inputBank, skillLocator, outer, isAuthority, true, true, true, true, true))
            {
                return;
            }

            // 3d vector based on the input direction
            Vector3 moveVector = inputBank.moveVector;
            // Flight runs at 1.66 times the body's move speed, e.g. 7 becomes 11.62 before boost
            // and the vertical doubling.
            float moveSpeed = characterBody.moveSpeed * 1.66f;

            bool attemptBoostStart = false;
            bool isMoving = false;

            // The move direction counts as backwards when it points against the horizontal aim,
            // with a dot product below -0.1.
            bool isFlyingBackwards = Vector3.Dot(GetAimRayDirectionXZ(), inputBank.moveVector) < -0.1f;

            // Ungrounding the motor every tick keeps it from snapping back onto the ground.
            characterMotor.Motor.ForceUnground(0.1f);

            if (inputBank.moveVector != Vector3.zero)
            {
                // Vertical motion comes from the aim pitch and is added only while there is move
                // input. It is inverted when flying backwards: with an aim y of 0.5, moving
                // forward adds +0.5 and backing away adds -0.5.
                moveVector += new Vector3(0f, GetAimRayDirection().y * (isFlyingBackwards ? -1 : 1), 0f);
            }

            // The vector is not renormalized after the pitch is added, so moving while aiming
            // steeply gives a larger magnitude than level flight.
            Vector3 flightMovementVector = moveVector * moveSpeed;

            if (inputBank.sprint.justPressed)
            {
                attemptBoostStart = true;
            }

            if (IsBoosting())
            {
                flightMovementVector.x *= m_boostSpeedMult;
                flightMovementVector.z *= m_boostSpeedMult;
            }

            // Vertical speed is doubled after the boost step, so boosting never scales it.
            flightMovementVector.y *= 2f;

            // The final velocity is capped at a magnitude of 100 whatever the move speed and
            // multipliers give.
            characterMotor.velocity = Vector3.ClampMagnitude(flightMovementVector, 100f);

            characterDirection.moveVector = moveVector;

            if (moveVector != Vector3.zero)
            {
                m_characterModelSwap.SetHipRotationVector(m_characterModelSwap.GetFlightHipRotationVector(moveVector), m_characterModelSwap.GetFlightHipFlipped(moveVector));
            }
            else
            {
                m_characterModelSwap.SetHipRotationVector(Vector3.zero, false);
            }

            if (m_currentFlightFX != null && moveVector != Vector3.zero)
            {
                // The FX is placed 2 units ahead along the move direction and 0.25 units up,
                // facing the way of travel, and is tinted by the current transformation.
                Vector3 originalFXPosBasedOnMoveDirection = moveVector.normalized * 2;

                m_currentFlightFX.transform.position = transform.position + originalFXPosBasedOnMoveDirection + new Vector3(0, 0.25f, 0);
                m_currentFlightFX.transform.rotation = Quaternion.LookRotation(originalFXPosBasedOnMoveDirection, Vector3.up);

                KichargeSkill.ModifyKiChargeColor(GetTransformationHandler(), m_currentFlightFX);
            }

            if (moveVector != Vector3.zero)
            {
                // The forward animation starts only when it is not already running and no
                // transition is under way, so it is not restarted every tick.
                if (!IsCurrentAnimationStateRunning(m_flightForward_animStateName) &&
                    !IsCurrentlyTransitioningState())
                    PlaySkillAnimation(m_flightForward_animStateName, 0.15f);

                isMoving = true;

                if (m_currentFlightSound == 0)
                {
                    // The flight loop is started only when the stored id is 0, which keeps it from
                    // stacking each tick.
                    m_currentFlightSound = MainPlugin.PlaySoundEvent(base.gameObject, BaseSounds.flight_loop);
                }
            }
            else
            {
                // On stopping, the halt animation and sound play once, coming from the forward
                // state. Otherwise idle is played when neither halt nor idle is running.
                if (IsCurrentAnimationStateRunning(m_flightForward_animStateName) && !IsCurrentlyTransitioningState())
                {
                    PlaySkillAnimation(m_flightHalt_animStateName, 0.15f);
                    MainPlugin.PlaySoundEvent(base.gameObject, BaseSounds.flight_halt);
                }
                else if (!IsCurrentAnimationStateRunning(m_flightHalt_animStateName) &&
                    !IsCurrentAnimationStateRunning(m_flightIdle_animStateName) &&
                    !IsCurrentlyTransitioningState())
                    PlaySkillAnimation(m_flightIdle_animStateName, 0.15f);

                if (m_currentFlightSound != 0)
                {
                    MainPlugin.StopSoundEvent(ref m_currentFlightSound);
                }

                if (m_currentFlightBoostSound != 0)
                {
                    MainPlugin.StopSoundEvent(ref m_currentFlightBoostSound);
                }
            }

            // A sprint press toggles boost. Turning boost on needs movement, while turning it off
            // needs nothing.
            if (attemptBoostStart)
            {
                if (!IsBoosting())
                {
                    if (isMoving)
                        SetIsBoosting(true);
                }

                else
                    SetIsBoosting(false);
            }

            // Stopping always cancels boost, so boost can never persist while hovering in place.
            if (!isMoving)
            {
                SetIsBoosting(false);
            }

            // The drain per second is the maximum Ki times the rate, and boosting multiplies it by
            // 2.5. For example, with a maximum of 100 and a rate of 0.04, the drain is 4 per
            // second, or 10 while boosting, scaled by Time.deltaTime.
            float kiDrainAmount = m_kiHandler.GetMaxKi() * GetFlightKiDrainRatePercent();

            if (IsBoosting())
            {
                kiDrainAmount *= 2.5f;
            }

            if (!inputBank.jump.down)
            {
                // Releasing jump ends flight unforced, but Ki is still drained for this tick
                // below.
                m_flightHandler.EndFlight(false);
            }

            m_kiHandler.AddCurrentKi(-kiDrainAmount * Time.deltaTime);

            // Force to end as out of Ki
            if (m_kiHandler.GetCurrentKi() == 0.0f)
            {
                ForceEndFlight();
            }
        }

        public override void OnExit()
        {
            base.OnExit();

            if (!isAuthority)
            {
                return;
            }

            // Cleanup runs only on authority, matching OnEnter: idle animation, gravity, both
            // sound loops, the FX and the hip rotation are all reset.
            PlaySkillAnimation("Idle", 0.15f);

            RemoveGravityDisableCounter();

            MainPlugin.StopSoundEvent(ref m_currentFlightSound);
            MainPlugin.StopSoundEvent(ref m_currentFlightBoostSound);

            if (m_currentFlightFX != null)
            {
                Destroy(m_currentFlightFX);
            }

            m_characterModelSwap.SetHipRotationVector(Vector3.zero, false);
        }

        public bool IsBoosting()
        {
            // Boost has no field of its own; the body's sprint flag is the only source of truth.
            return characterBody.isSprinting;
        }

        private void SetIsBoosting(bool val, bool forceOnChange = false)
        {
            // Example: calling SetIsBoosting(true) while already sprinting does nothing unless
            // forceOnChange is set, so the boost-start sound is not replayed.
            if ((characterBody.isSprinting != val) || forceOnChange)
            {
                characterBody.isSprinting = val;
                OnBoostChanged();
            }
        }

        private void OnBoostChanged()
        {
            // Every switch to boost plays the start sound, and the loop starts only if none is
            // stored. Switching off stops the loop, and the FX visibility follows the new value
            // either way.
            if (IsBoosting())
            {
                MainPlugin.PlaySoundEvent(base.gameObject, BaseSounds.flight_boost_start);
                if (m_currentFlightBoostSound == 0)
                {
                    m_currentFlightBoostSound = MainPlugin.PlaySoundEvent(base.gameObject, BaseSounds.flight_boost_loop);
                }
            }

            else if (m_currentFlightBoostSound != 0)
            {
                MainPlugin.StopSoundEvent(ref m_currentFlightBoostSound);
            }

            if (m_currentFlightFX != null)
            {
                m_currentFlightFX.SetActive(IsBoosting());
            }
        }

        private void ForceEndFlight()
        {
            // Passes true, where the release of jump in FixedUpdate passes false, so the handler
            // can tell running out of Ki from a voluntary stop.
            m_flightHandler.EndFlight(true);
        }
    }
}
