/*
 * Fires a beam skill configured by a BeamFireValues set passed to InitBeamFireValues. That set is
 * read from OnEnter onward, so it has to be set before the state starts. On entry the authority
 * computes the beam line, plays the fire animation, sounds and shake, and starts a coroutine that
 * spawns the beam effect after a 0.15 s delay. Each Update recomputes the line when movement is
 * allowed and keeps the effect on the hands. After the delay it passes the colliders in a capsule
 * along the line to ColliderDamage, at a rate scaled by attack speed. FixedUpdate ends the state
 * after beamDuration plus the delay, and OnExit stops the coroutine, removes the effect and undoes
 * the movement, camera and chest overrides.
 */
using System.Collections;
using RoR2;
using UnityEngine;

namespace NS_ZenbeVex
{
    public class BaseBeamFireSkillState : CharacterModSkillState
    {
        /// <summary>
        /// Beam line in world space, refreshed by CalculateBeamDirection. Update's damage capsule
        /// spans from the start to the end position.
        /// </summary>
        protected Vector3 m_currentBeamStartPosition = Vector3.zero;
        protected Vector3 m_currentBeamEndPosition = Vector3.zero;
        protected Vector3 m_currentBeamDirection = Vector3.zero;
        /// <summary>
        /// Delay before the effect spawns and damage begins. It also extends the total time of the
        /// state.
        /// </summary>
        private const float m_beamFireDelay = 0.15f;

        //Beam values
        private BeamFireValues m_beamFireValues;

        private GameObject currentBeamFX;
        private Coroutine m_mainCoroutine;

        /// <summary>
        /// Counts down to the next damage tick. It starts at 0, so the first tick lands on the
        /// second authority Update after the delay.
        /// </summary>
        private float m_hitTimer;
        private float m_hitTimerMax;
        private float m_hitsPerSecond;

        public void InitBeamFireValues(BeamFireValues newBeamFireValues)
        {
            m_beamFireValues = newBeamFireValues;
        }

        private float GetTotalBeamDamageMult()
        {
            // The total multiplier grows linearly with charge above 1. For example, base 2, charge
            // add 1 and charge mult 3 give 2 + 1 * 2 = 4.
            return m_beamFireValues.beamBaseDamageMult + m_beamFireValues.beamDamageChargeAddMult * (GetChargeMult() - 1f);
        }

        private Vector3 GetBeamSpawnLocation()
        {
            // BOTH_HAND and any unlisted value both use the point between the hands.
            switch (m_beamFireValues.fireBeamLocation)
            {
                case EFireBeamLocation.LEFT_HAND:
                    return GetLeftHandBonePosition();
                case EFireBeamLocation.RIGHT_HAND:
                    return GetRightHandBonePosition();
                case EFireBeamLocation.BOTH_HAND:
                    return GetCentreHandsPosition();
                case EFireBeamLocation.CUSTOM:
                    return m_beamFireValues.customFireBeamLocation;
                default:
                    return GetCentreHandsPosition();
            }
        }

        private float GetBeamRadius()
        {
            return m_beamFireValues.beamBaseRadius + m_beamFireValues.beamRadiusChargeAdd * (GetChargeMult() - 1f);
        }

        private float GetBeamRadiusForCollision()
        {
            // The hit capsule is 1.7 times the visual radius, so a radius of 2 collides out to
            // 3.4.
            return GetBeamRadius() * 1.7f;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            MainPlugin.DebugLog("BaseBeamFireSkillState::OnEnter() : " + transform.name);
            CalculateBeamDirection();

            if (isAuthority)
            {
                m_canBeStunned = false;
                if (!m_beamFireValues.canMoveWhileFiring)
                {
                    // Beams that hold the character in place disable gravity and clear movement
                    // here. OnExit reverses both under the same condition.
                    AddGravityDisableCounter();
                    ResetMainStateMovement();
                }

                FireBeam();

                if (m_beamFireValues.sendChargingCameraOffset)
                {
                    AddCameraPositionOverride(m_beamFireValues.chargingCameraOffset, "");
                }
            }
        }

        public override void Update()
        {
            base.Update();

            if (isAuthority)
            {
                // For example, 4 hits per second at attack speed 1.5 gives 6 hits, so
                // m_hitTimerMax is about 0.167 s.
                m_hitsPerSecond = m_beamFireValues.beamNumHitsPerSecond * characterBody.attackSpeed;
                m_hitTimerMax = 1f / m_hitsPerSecond;
            }

            if (m_beamFireValues.canMoveWhileFiring)
            {
                CalculateBeamDirection();
            }

            if (m_beamFireValues.canMoveWhileFiring)
            {
                if (currentBeamFX != null)
                {
                    // The effect tracks the recomputed aim only when moving is allowed. Otherwise
                    // it stays where it spawned.
                    currentBeamFX.transform.position = GetCalculatedFiringPosition();
                    currentBeamFX.transform.rotation = GetCalculatedFiringRotation();   
                }

                if (isAuthority)
                {
                    ProcessMainStateMovement(true);
                }
            }
            else
            {
                if (isAuthority) 
                    characterMotor.velocity = Vector3.zero;
            }

            if (fixedAge > m_beamFireDelay)
            {
                if (isAuthority)
                {
                    if (m_hitTimer < 0)
                    {
                        // The per-hit multiplier divides by the unscaled hit rate, so attack speed
                        // adds hits without lowering each one. A total of 4 at 4 hits per second
                        // gives 1 per hit, and at attack speed 1.5 that is about 6 per second of
                        // firing.
                        float hitDamageMult = GetTotalBeamDamageMult() / m_beamFireValues.beamNumHitsPerSecond;
                        Collider[] enemies = CollectEnemies(GetBeamRadiusForCollision(), m_currentBeamStartPosition, m_currentBeamEndPosition);
                        // Knockback force points along the beam, scaled by 500.
                        ColliderDamage(enemies, hitDamageMult, m_beamFireValues.beamCoeff, m_beamFireValues.extraDamageStat, DamageType.Stun1s, m_currentBeamDirection * 500f);
                        m_hitTimer = m_hitTimerMax;
                    }
                    else
                    {
                        m_hitTimer -= Time.deltaTime;
                    }   
                }
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            if (isAuthority)
            {
                // This uses fixedAge, so a beamDuration of 2 ends the state after 2.15 s.
                if (fixedAge > m_beamFireValues.beamDuration + m_beamFireDelay)
                {
                    outer.SetNextStateToMain();
                    return;
                }
            }
        }

        private void CalculateBeamDirection()
        {
            m_currentBeamStartPosition = GetBeamSpawnLocation();
            // The start uses the configured spawn point, but the end is measured from the hands'
            // centre. Its distance is the base range plus beamRangePerCharge for each charge unit
            // above 1.
            m_currentBeamEndPosition = GetCentreHandsPosition() + GetFiringDirection() * (m_beamFireValues.beamBaseRange) +
                                       GetFiringDirection() * (m_beamFireValues.beamRangePerCharge * (GetChargeMult() - 1));
            m_currentBeamDirection = (m_currentBeamEndPosition - m_currentBeamStartPosition).normalized;
        }

        private IEnumerator MainCoroutine()
        {
            // Uses the same delay that gates damage in Update.
            yield return new WaitForSeconds(m_beamFireDelay);
            SpawnBeamFX();
        }

        private void ScaleBeamFXDistance(float scaleVal)
        {
            if (currentBeamFX != null)
            {
                ParticleSystem[] particleSystems = currentBeamFX.GetComponentsInChildren<ParticleSystem>();

                foreach (ParticleSystem system in particleSystems)
                {
                    ParticleSystem.MainModule main = system.main;
                    ParticleSystem.ShapeModule shapeModule = system.shape;
                    // Child systems are matched by exact name, and any others are left unscaled.
                    if (system.name == "Line")
                    {
                        // Scaling the Line emitter's start speed by charge makes its particles
                        // travel further, which lengthens the visible beam.
                        main.startSpeed = main.startSpeed.constant * scaleVal;
                        continue;
                    }
                    if (system.name == "Head")
                    {
                        // Head is pushed forward along its local z by its start speed times 2 for
                        // each charge unit above 1. Start speed 10 and charge 2 move it 20
                        // forward, while charge 1 leaves it in place.
                        shapeModule.position = shapeModule.position + new Vector3(0, 0, main.startSpeed.constant * ((scaleVal - 1) * 2));
                        continue;
                    }
                }
            }
        }

        private Vector3 GetFiringDirection()
        {
            // A non-zero forcedFireDirection overrides the aim ray, and Vector3.zero means it is
            // not set.
            if (m_beamFireValues.forcedFireDirection != Vector3.zero)
            {
                return m_beamFireValues.forcedFireDirection.normalized;
            }

            return GetAimRayDirection();
        }

        private Vector3 GetCalculatedFiringPosition()
        {
            // The offset grows with charge: 0.6 ahead at charge 1 and 1.2 ahead at charge 3.
            return GetBeamSpawnLocation() + (GetFiringDirection() * 0.6f) * (0.5f + 0.5f * GetChargeMult());
        }

        private Quaternion GetCalculatedFiringRotation()
        {
            // Tilts the effect by -2.5 degrees about its local x axis.
            return Quaternion.LookRotation(GetFiringDirection(), Vector3.up) * Quaternion.Euler(-2.5f, 0, 0);
        }

        private void SpawnBeamFX()
        {
            Vector3 fxStartPos = GetCalculatedFiringPosition();
            Quaternion fxStartRot = GetCalculatedFiringRotation();

            float fxScale = GetBeamRadius();
            if (!m_beamFireValues.scaleBeamVisuals)
            {
                fxScale = 1f;
            }

            // The networked call is given fxScale, while the local copy spawned next is scaled by
            // hand below.
            GetNetworkHandler().SpawnFXNetworked(m_beamFireValues.beamFX, fxStartPos, fxStartRot, m_beamFireValues.beamDuration, fxScale);

            currentBeamFX = MainPlugin.SpawnFX(m_beamFireValues.beamFX, fxStartPos, fxStartRot, m_beamFireValues.beamDuration);

            if (currentBeamFX)
            {
                foreach (ParticleSystem system in currentBeamFX.GetComponentsInChildren<ParticleSystem>())
                {
                    ParticleSystem.MainModule main = system.main;
                    // Multiplies each particle system's start size by the beam radius. When
                    // scaleBeamVisuals is off the scale is 1, so sizes are unchanged.
                    main.startSize = main.startSize.constant * fxScale;
                }
            }

            ScaleBeamFXDistance(GetChargeMult());
        }

        private void FireBeam()
        {
            if (m_beamFireValues.rotateChestToFiringDirection)
            {
                Vector3 direction = GetFiringDirection();
                if (m_beamFireValues.fireChestRotationOffset != Vector3.zero)
                {
                    // Rotates the look direction by the configured Euler offset about the origin,
                    // so the result is still a direction.
                    direction = MainPlugin.RotateAroundPoint(Vector3.zero, direction, Quaternion.Euler(m_beamFireValues.fireChestRotationOffset));
                }
                // The chest looks at a point 10 units along that direction. OnExit clears it with
                // Vector3.zero.
                m_characterModelSwap.SetChestTargetLookAt(transform.position + (direction * 10));
            }

            if (!string.IsNullOrEmpty(m_beamFireValues.fireAnimationStateName))
            {
                PlaySkillAnimation(m_beamFireValues.fireAnimationStateName, 0f, m_beamFireValues.fireAnimationStateLayer);
            }

            GetNetworkHandler().PlaySoundNetworked(characterBody.gameObject, m_beamFireValues.beamFireSoundID);
            GetNetworkHandler().PlaySoundNetworked(characterBody.gameObject, m_beamFireValues.beamFireVoiceSoundID, m_beamFireValues.beamFireVoiceSoundOdds, true);

            Wave wave = new Wave()
            {
                amplitude = Mathf.Min(0.1f + 0.1f * GetChargeMult(), 2f),
                frequency = 50f,
                cycleOffset = 0f
            };
            ShakeEmitter.CreateSimpleShakeEmitter(transform.position, wave, m_beamFireValues.beamDuration + 0.1f, 200f, false);

            // The coroutine is started on m_characterModelSwap and kept in m_mainCoroutine, so
            // OnExit can stop it through the same object if the state ends before the effect
            // spawns.
            m_mainCoroutine = m_characterModelSwap.StartCoroutine(MainCoroutine());
        }

        Collider[] CollectEnemies(float radius, Vector3 positionStart, Vector3 positionEnd)
        {
            // Only colliders on the entityPrecise layer are collected.
            return Physics.OverlapCapsule(positionStart, positionEnd, radius, LayerIndex.entityPrecise.mask);
        }

        private void DestroyCurrentBeamFX()
        {
            if (currentBeamFX)
            {
                Destroy(currentBeamFX);
            }
            // The field is cleared even when the object was already destroyed, so later checks see
            // null.
            currentBeamFX = null;
        }

        public override void OnExit()
        {
            base.OnExit();

            if (m_mainCoroutine != null)
            {
                m_characterModelSwap.StopCoroutine(m_mainCoroutine);
            }
            DestroyCurrentBeamFX();

            if (isAuthority)
            {
                PlaySkillAnimation("UpperIdle", 0f, 1);
                PlaySkillAnimation("Idle");

                if (!m_beamFireValues.canMoveWhileFiring)
                {
                    RemoveGravityDisableCounter();
                    ResetMainStateMovement();
                }

                m_characterModelSwap.SetChestTargetLookAt(Vector3.zero);

                if (m_beamFireValues.sendChargingCameraOffset)
                {
                    ResetCameraPosition();
                }
            }
        }

        public override EntityStates.InterruptPriority GetMinimumInterruptPriority()
        {
            return (EntityStates.InterruptPriority)9;
        }
    }
}
