/*
 * Runs a timed melee combo on the authority. OnEnter builds the attack list, resets the combo and
 * starts the first swing at once. Update lands each hit when the timer passes its fraction of the
 * animation, then unlocks the next attack. Holding the primary button chains attacks, and the
 * combo wraps after the last one. FixedUpdate leaves the state once 75% of the current animation
 * passes without a new swing. In locked-movement mode each swing dashes toward the tracked target,
 * or teleports near it under certain transformations. The body also gets extra armor and has
 * gravity disabled until exit.
 */
namespace NS_ZenbeVex
{
    using EntityStates;
    using RoR2;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// This is the melee skill that all characters need to have.
    /// </summary>
    public abstract class MeleeStrikeSkill : CharacterModSkillState
    {
        public const string m_skillName = "Melee Strike";

        // settings values
        private float groundedForwardOffsetMult = 1f;

        /// <summary>
        /// The hit sphere has radius 3.2 and sits 1 unit ahead of the body by default.
        /// CollectEnemies also drops colliders whose nearest point is more than 3 units above or
        /// below the body.
        /// </summary>
        private float groundedRadius = 3.2f;

        private float groundedMaxYDiff = 3;

        private float groundedCoef = 1;

        /// <summary>
        /// Static so the description helpers can read it. GetSkillDamage returns it unless
        /// overridden.
        /// </summary>
        private static float groundedDamage = 2.8f;

        /// <summary>
        /// Set when it's safe to do the next attack.
        /// </summary>
        private bool m_nextAttackAvailable = true;

        /// <summary>
        /// The melee attack arrays.
        /// </summary>
        protected MeleeAttackData[] m_meleeAttacks;

        /// <summary>
        /// Seconds since the current swing began. Update advances it, DoAttack resets it to 0, and
        /// FixedUpdate reads it for the exit check.
        /// </summary>
        private float m_attackTimer;

        private int m_attackIndex;

        /// <summary>
        /// One flag per hit of the current attack, recreated in DoAttack to match the length of
        /// AnimTimesUntilHit.
        /// </summary>
        private bool[] m_damageApplied;

        private int m_currentHitIndex;

        /// <summary>
        /// Fraction of max ki gained per landed hit: with 200 max ki, each hit adds 18.
        /// </summary>
        protected const float m_kiGainPercentPerHit = 0.09f;

        /// <summary>
        /// Read in OnEnter, DoAttack, Update, ApplyDamage, OnDamageApplied and OnExit. OnExit
        /// removes the gravity counter and armor bundle added in OnEnter only while it is still
        /// true.
        /// </summary>
        protected bool m_lockedMovement = true;
        private readonly string m_bsbName = "MELEE_STRIKE_BONUS";
        private const int m_swingVoiceChance = 33;
        private TargetTracker m_targetTracker;
        private float currentAnimDuration;

        /// <summary>
        /// Initialise the Melee Attack Data array for use
        /// </summary>
        protected abstract void InitMeleeAttackData();

        /// <summary>
        /// Lock the model rotation to the base for n seconds so it doesn't look weird
        /// </summary>
        protected abstract void LockHipPosition();

        /// <summary>
        /// Should return the sound to play on swing based on a variable number of voices.
        /// </summary>
        /// <param name="voiceIdx">The voice selected for lines.</param>
        /// <returns>The swing sound for the combo num and voice idx</returns>
        protected abstract uint GetSwingVoiceSoundID(int voiceIdx);

        /// <summary>
        /// Should construct the name of the animation to play given the combo number.
        /// </summary>
        /// <param name="num">The combo number.</param>
        /// <returns>Returns a string animation name for use with CharacterName.PlayCrossFadeWithXShortXLongXFadeIn</returns>
        protected abstract string ConstructMeleeAttackAnimName(int num);

        protected virtual float GetCollisionForwardOffsetMult()
        {
            return groundedForwardOffsetMult;
        }

        protected virtual float GetSkillDamage()
        {
            return groundedDamage;
        }

        protected virtual float GetCollisionRadius()
        {
            return groundedRadius;
        }

        protected virtual bool ShowSwingFX()
        {
            return true;
        }

        private void ResetCombo()
        {
            m_currentHitIndex = 0;
            m_attackIndex = 0;
        }

        /// <summary>
        /// Advances only if another hit remains, playing the swing sound again for it. On the last
        /// hit the index stays put, so its applied flag routes Update to the combo-advance branch.
        /// </summary>
        private void IncrementHitIndex()
        {
            if (m_currentHitIndex + 1 < GetCurrentMeleeAttack().AnimTimesUntilHit.Count)
            {
                m_currentHitIndex++;
                this.GetNetworkHandler().PlaySoundNetworked(this.characterBody.gameObject, GetCurrentMeleeAttack().SwingSoundID, 100);
            }
        }

        private bool HasDamageAppliedForCurrentHit()
        {
            return m_damageApplied[m_currentHitIndex];
        }

        protected virtual uint GetHitSound()
        {
            return BaseSounds.hits_small;
        }

        protected MeleeAttackData GetCurrentMeleeAttack()
        {
            return m_meleeAttacks[m_attackIndex];
        }

        /// <summary>
        /// Builds tooltip text. When displayAutoMove is false, the auto-move line becomes an empty
        /// string.
        /// </summary>
        protected static string CreateBaseSkillDescription(float damage, bool displayAutoMove = true)
        {
            string autoMove = displayAutoMove ? MainPlugin.ColorText("Auto-moves to targeted enemies.", "#03f4fc") : "";
            return "Deal " + MainPlugin.CreateDamageDescription(GetDisplayDamage(damage)) + " each strike!\n" +
                                "Gain " + MainPlugin.ColorText("9% Ki", "#03bcff") + " Per Hit!\n" +
                                autoMove;
        }

        protected static string GetBaseSkillDescription()
        {
            return CreateBaseSkillDescription(groundedDamage);
        }

        public override void OnEnter()
        {
            base.OnEnter();
            if (base.isAuthority)
            {
                m_targetTracker = this.GetComponent<TargetTracker>();

                InitMeleeAttackData();

                m_skillAttackSpeedCap = 3.0f;

                ResetCombo();

                if (m_lockedMovement)
                {
                    AddGravityDisableCounter();
                }
                else
                {
                    m_allowHover = true;
                }

                if (m_lockedMovement)
                {
                    BonusStatBundle bsb = new(m_bsbName);

                    BonusStat ba = new("armor", 75f);
                    bsb.AddBonusStat(ba);

                    GetBonusStatHandler().AddBonusStatBundle(bsb);
                }

                // The first swing starts on entry, so the state opens mid-attack rather than
                // waiting for input.
                DoAttack();
            }

            // Runs on every instance, unlike the setup above. OnExit undoes it after 0.2 seconds.
            LockHipPosition();
        }

        /// <summary>
        /// Example: a 1.0 second animation ends the state at 0.75 seconds unless DoAttack has reset
        /// the timer.
        /// </summary>
        public override void FixedUpdate()
        {
            base.FixedUpdate();

            if (base.isAuthority)
            {
                if (
                    m_attackTimer >= currentAnimDuration * 0.75f &&
                    base.isAuthority)
                {
                    outer.SetNextStateToMain();
                    return;
                }
            }
        }

        public override void Update()
        {
            base.Update();

            if (base.isAuthority)
            {
                // When this returns true, another input was handled and this frame's melee logic
                // is skipped.
                if (MainPlugin.MainStatePerformInputs_Hack(this.inputBank, this.skillLocator, outer, base.isAuthority))
                {
                    return;
                }

                //Attacking
                if (this.m_nextAttackAvailable && this.inputBank.skill1.down)
                {
                    DoAttack();
                }

                // During attack
                if (m_attackIndex < m_meleeAttacks.Length)
                {
                    // Each hit lands once, when the timer passes the animation duration times that
                    // hit's fraction. A 1.0 second animation with fractions [0.3, 0.5] hits at 0.3
                    // and 0.5 seconds.
                    if (!HasDamageAppliedForCurrentHit())
                    {
                        if (m_attackTimer > currentAnimDuration * GetCurrentMeleeAttack().AnimTimesUntilHit[m_currentHitIndex])
                        {
                            ApplyDamage();
                            IncrementHitIndex();
                        }
                    }
                    else if (!m_nextAttackAvailable)
                    {
                        // Unlocks after the last hit's fraction plus ExtraAnimTimeUntilCombo. With
                        // the example above and an extra of 0.2, that is after 0.7 seconds,
                        // leaving until 0.75 seconds to press before FixedUpdate exits.
                        if (m_attackTimer > currentAnimDuration * (GetCurrentMeleeAttack().AnimTimesUntilHit[GetCurrentMeleeAttack().AnimTimesUntilHit.Count - 1] + GetCurrentMeleeAttack().ExtraAnimTimeUntilCombo))
                        {
                            m_nextAttackAvailable = true;
                            m_attackIndex++;
                            m_currentHitIndex = 0;
                            // Wraps back to the first attack after the last, so m_attackIndex
                            // stays below the array length.
                            if (m_attackIndex == m_meleeAttacks.Length)
                            {
                                ResetCombo();
                            }
                        }
                    }
                }

                //Flight
                if (m_lockedMovement)
                {
                    if (base.characterBody.outOfCombat && !base.characterMotor.isGrounded && this.GetKiHandler() != null)
                    {
                        // Drains a per-second fraction of max ki, scaled by frame time, while
                        // airborne and out of combat.
                        float finalDrainVal = this.GetKiHandler().GetMaxKi() * FlightState.GetHoverKiDrainRatePercent();
                        this.GetKiHandler().AddCurrentKi(-finalDrainVal * Time.deltaTime);
                    }
                }
                else
                {
                    base.StartAimMode(1);
                    ProcessMainStateMovement(true);
                }

                m_attackTimer += Time.deltaTime;
            }
        }

        /// <summary>
        /// Scales by 100 for display, so 2.8 yields 280.
        /// </summary>
        public static string GetDisplayDamage(float damage)
        {
            return (damage * 100f).ToString();
        }

        protected string ConstructMeleeAttackAnimStateName(int num)
        {
            return string.Format("Melee_Strike_{0}", num);
        }

        /// <summary>
        /// Does nothing while the previous swing is still locked. It plays the animation and
        /// sounds, clears the hit flags and timer, then moves the body and spawns the swing effect.
        /// </summary>
        private void DoAttack()
        {
            if (this.m_nextAttackAvailable && m_attackIndex < m_meleeAttacks.Length)
            {
                MeleeAttackData meleeAttack = GetCurrentMeleeAttack();

                currentAnimDuration = GetAnimationTime(meleeAttack.AnimName);

                PlaySkillAnimation(meleeAttack.AnimStateName, 0.15f, meleeAttack.AnimLayer, true, true);

                // Networked Sounds
                this.GetNetworkHandler().PlaySoundNetworked(this.characterBody.gameObject, meleeAttack.SwingSoundID, 100);
                this.GetNetworkHandler().PlaySoundNetworked(this.characterBody.gameObject, GetSwingVoiceSoundID(meleeAttack.SwingVoiceSoundIdx), m_swingVoiceChance, true);
                this.m_nextAttackAvailable = false;
                m_damageApplied = new bool[GetCurrentMeleeAttack().AnimTimesUntilHit.Count];
                m_attackTimer = 0;

                if (m_lockedMovement)
                {
                    // With no target, the body dashes along the aim ray at 28 on the ground or 14
                    // in the air.
                    Vector3 combatVelocity = this.GetAimRayDirection() * (base.characterMotor.isGrounded ? 28 : 14);

                    GameObject closestTarget = null;
                    if (m_targetTracker != null)
                    {
                        closestTarget = m_targetTracker.GetTrackingTargetAsGO();
                    }

                    if (closestTarget != null)
                    {
                        // Aims at a point 1 unit below the target's position, at a base speed of
                        // 10.
                        Vector3 directionToEnemy = (closestTarget.transform.position - new Vector3(0, 1, 0) - base.transform.position).normalized;
                        combatVelocity = directionToEnemy * 10;

                        // The minimum distance is the fourth root of the target's volume: a volume
                        // of 16 gives 2 and 1296 gives 6. The dash or teleport only applies beyond
                        // the larger of that and 5.
                        float minRangeFromBoss = Mathf.Pow(m_targetTracker.GetTrackingTarget().volume, 0.25f);
                        if (Vector3.Distance(closestTarget.transform.position, base.transform.position) > Mathf.Max(5.0f, minRangeFromBoss))
                        {
                            bool actualTp = false;

                            if (GetTransformationHandler() != null)
                            {
                                bool isKaioken = false;
                                KaiokenTransformationState kts = GetTransformationHandler().GetCurrentTransformationState(ETransformationType.KAIOKEN) as KaiokenTransformationState;
                                if (kts != null)
                                {
                                    isKaioken = !kts.IsBaseForm();
                                }

                                MainTransformationState mts = GetTransformationHandler().GetCurrentTransformationState(ETransformationType.MAIN) as MainTransformationState;
                                if (mts != null && mts.IsUltraInstinct())
                                {
                                    isKaioken = true;
                                }

                                if (GetBonusStatHandler().HasBonusStatBundle("KaioEssenceBuff"))
                                {
                                    isKaioken = true;
                                }

                                // Teleport applies when Kaioken is not in base form, when Ultra
                                // Instinct is active, or when the KaioEssenceBuff bundle is
                                // present. The landing point is the minimum distance short of the
                                // target along the approach direction.
                                if (isKaioken)
                                {
                                    DoTeleport(Vector3.zero, closestTarget.transform.position - directionToEnemy.normalized * (minRangeFromBoss), 0.0f);
                                    GetCharacterModelSwap().Invoke("RemoveHideBodyCounter", 0.1f);

                                    actualTp = true;
                                }
                            }

                            if (!actualTp)
                            {
                                // Too far and no teleport: 10 × 2.6 gives a speed of 26.
                                combatVelocity = combatVelocity * 2.6f;
                            }
                        }
                        else
                        {
                            // Already close: 10 × 0.33 gives a speed of 3.3.
                            combatVelocity *= 0.33f;
                        }

                        base.characterDirection.moveVector = directionToEnemy;
                    }
                    else
                    {
                        base.StartAimMode(currentAnimDuration, false);
                    }

                    base.characterMotor.velocity = combatVelocity;

                    // Keeps the motor from snapping back to the ground, so the velocity just set
                    // takes effect.
                    this.characterMotor.Motor.ForceUnground();
                }

                if (ShowSwingFX())
                {
                    SpawnSwingFX(meleeAttack.FlippedFX);
                }
            }
        }

        /// <summary>
        /// A flipped swing is raised 1 unit and rolled 180 degrees. The aim is flattened to the
        /// horizontal plane. A networked copy is spawned for others and a local copy follows the
        /// body.
        /// </summary>
        private void SpawnSwingFX(bool isFlippedFX)
        {
            Vector3 lookRotation = this.GetAimRayDirection();
            lookRotation.y = 0;

            Vector3 fxSpawnPosition = base.transform.position + (isFlippedFX ? new Vector3(0f, 1f, 0f) : Vector3.zero);
            Quaternion fxSpawnRotation = Quaternion.LookRotation(lookRotation, Vector3.up) * Quaternion.Euler(0f, 0f, isFlippedFX ? 180 : 0);
            this.GetNetworkHandler().SpawnFXNetworked(BaseAssets.PrimaryAttackFX, fxSpawnPosition, fxSpawnRotation, 2);

            GameObject fx = MainPlugin.SpawnFX(BaseAssets.PrimaryAttackFX, fxSpawnPosition, fxSpawnRotation, 2);
            fx.transform.SetParent(base.transform);
        }

        /// <summary>
        /// Marks the hit as applied even when nothing is struck, so each hit time triggers at most
        /// one damage check.
        /// </summary>
        private void ApplyDamage(bool lastHit = false)
        {
            Collider[] collectedCols = CollectEnemies(GetCollisionRadius(), base.transform.position + base.characterDirection.forward * GetCollisionForwardOffsetMult(), groundedMaxYDiff);

            bool hasHit = ColliderDamage(collectedCols, GetSkillDamage(), groundedCoef);

            if (hasHit)
            {
                OnDamageApplied();
            }

            m_damageApplied[m_currentHitIndex] = true;

            if (m_lockedMovement)
            {
                // Stops the dash at the moment of impact.
                base.characterMotor.velocity = Vector3.zero;
            }
        }

        /// <summary>
        /// The height filter measures from the body's position, not from the sphere centre.
        /// </summary>
        private Collider[] CollectEnemies(float radius, Vector3 position, float maxYDiff)
        {
            // Y Check
            return Physics.OverlapSphere(position, radius, LayerIndex.entityPrecise.mask)
                .Where(col => Mathf.Abs(col.ClosestPoint(base.transform.position).y - base.transform.position.y) <= maxYDiff)
                .ToArray();
        }

        /// <summary>
        /// Plays the hit sound and adds 9% of max ki. In free-moving mode it also sets vertical
        /// speed to 7 while keeping horizontal speed.
        /// </summary>
        protected virtual void OnDamageApplied()
        {
            GetNetworkHandler().PlaySoundNetworked(this.gameObject, GetHitSound(), 100);

            this.GetKiHandler().AddCurrentKi(m_kiGainPercentPerHit * this.GetKiHandler().GetMaxKi());

            if (!m_lockedMovement)
            {
                base.characterMotor.velocity = new Vector3(base.characterMotor.velocity.x, 7, base.characterMotor.velocity.z);
            }
        }

        /// <summary>
        /// Returns both animation layers to idle. It removes the locked-mode gravity counter and
        /// armor bundle, mirroring OnEnter, and schedules the hip-lock reset on every instance.
        /// </summary>
        public override void OnExit()
        {
            if (base.isAuthority)
            {
                PlaySkillAnimation("UpperIdle", 0.2f, 1, true, true);
                PlaySkillAnimation("Idle", 0.2f, 0, true, true);
                if (m_lockedMovement)
                {
                    RemoveGravityDisableCounter();

                    GetBonusStatHandler().RemoveBonusStatBundle(m_bsbName);
                }
            }
            GetCharacterModelSwap().Invoke("ResetLockHipPosition", 0.2f);
            base.OnExit();
        }

        /// <summary>
        /// Any other state may interrupt the combo.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Any;
        }
    }
}
