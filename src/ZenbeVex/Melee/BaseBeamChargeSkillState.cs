/*
 * Drives the charging phase of a beam skill. On entry it loads default charge and fire settings,
 * lets the subclass overwrite them, finds both hand bones, starts the charge sounds and spawns one
 * or two charge effects. Each Update moves the effects onto the hands. On the authority only,
 * Update also grows the charge multiplier, steers aim and movement, and hands off to a
 * BaseBeamFireSkillState once firing is allowed. OnExit undoes what OnEnter added: sounds,
 * effects, the bonus-stat bundle, movement and the gravity counter.
 */
namespace NS_ZenbeVex
{
    using EntityStates;
    using UnityEngine;
    using Xft;

    /// <summary>
    /// Tuning values read while charging; the trailing comments record what InitDefaults assigns.
    /// As a struct field of the state, subclasses edit it in place inside InitSkillValues.
    /// </summary>
    public struct BeamChargeValues
    {
        public string chargeAnimationStateName; // = "Kamehameha_Skill_0"
        public int chargeAnimationStateLayer; // = 1
        public float beamMinChargeTime; // : 1.0f
        public bool addBSB; // : True
        public float bsb_baseArmorAdd; // : 25.0f
        public float bsb_multMovementSpeed; // : 0.5f
        public uint beamChargeSoundEventID;
        public uint beamChargeVoiceSoundEventID;
        public GameObject chargeFX;
        /// <summary>
        /// BOTH_HAND_DOUBLE is the only value that makes OnEnter spawn a second effect, one per
        /// hand.
        /// </summary>
        public EChargeEffectLocation chargeEffectLocation; // = EChargeEffectLocation.BOTH_HAND;
        public float baseKiDrainPerSecond; // : 15.0f
        public float addKiDrainPerSecond; // : 30.0f
        public bool canMoveDuringCharge; // : True
        public bool canAimDuringCharge; // : True
        public bool freezePositionDuringCharge; // : False
        /// <summary>
        /// When false, Update skips both the drain-rate calculation and the UpdateChargeMult call.
        /// </summary>
        public bool increaseChargeMultFromCharging; // : True

        /// <summary>
        /// Assigns every field, including zero sound IDs and a null effect. OnEnter runs this
        /// before the subclass's InitSkillValues.
        /// </summary>
        public void InitDefaults()
        {
            this.chargeAnimationStateName = "Kamehameha_Skill_0";
            this.chargeAnimationStateLayer = 1;
            this.beamMinChargeTime = 1.0f;
            this.addBSB = true;
            this.bsb_baseArmorAdd = 25.0f;
            this.bsb_multMovementSpeed = 0.5f;
            this.beamChargeSoundEventID = 0;
            this.beamChargeVoiceSoundEventID = 0;
            this.chargeFX = null;
            this.chargeEffectLocation = EChargeEffectLocation.BOTH_HAND;
            this.baseKiDrainPerSecond = 15.0f;
            this.addKiDrainPerSecond = 30.0f;
            this.canMoveDuringCharge = true;
            this.canAimDuringCharge = true;
            this.freezePositionDuringCharge = false;
            this.increaseChargeMultFromCharging = true;
        }
    }

    public abstract class BaseBeamChargeSkillState : CharacterModSkillState
    {
        public const string m_bsbName = "BaseBeamChargeBonus";

        protected int m_canInstantTransmission = 0;

        Transform m_handRightBone;
        Transform m_handLeftBone;
        GameObject m_currentChargeFX;
        GameObject m_currentChargeFX2;
        protected Vector3 currentBeamDirection = Vector3.zero;

        uint m_currentBeamChargeSoundEventID;
        uint m_currentBeamChargeVoiceSoundEventID;

        protected BeamChargeValues m_beamChargeValues;
        protected BeamFireValues m_beamFireValuesToSend;

        /// <summary>
        /// Called in OnEnter after both structs are reset to defaults, so an override only needs to
        /// assign the fields it changes.
        /// </summary>
        protected abstract void InitSkillValues();
        protected abstract bool ChildCanFireBeam(); // Whether the child class allows this state to fire, this is helpful for companion checks, but shouldn't be used to check kivalue

        void InitSkillValuesDefault()
        {
            m_beamChargeValues.InitDefaults();

            m_beamFireValuesToSend.InitDefaults();
        }

        /// <summary>
        /// GetBoneTransform can return null, for example on a model without a humanoid avatar.
        /// Update therefore places effects only when both hands were found.
        /// </summary>
        bool HasValidHandBones()
        {
            return m_handRightBone != null && m_handLeftBone != null;
        }

        // Gets the average of both hand's positions
        Vector3 GetCentreHandsPosition()
        {
            // Midpoint of the two hands: hands at (0,1,0) and (2,1,0) give (1,1,0). It falls back
            // to the world origin when either bone is missing.
            if (HasValidHandBones())
            {
                return (m_handRightBone.transform.position + m_handLeftBone.transform.position) / 2;
            }
            return Vector3.zero;
        }

        /// <summary>
        /// Turns on every XffectComponent under the spawned effect. Passing true to the search
        /// includes children that start inactive. A null effect is ignored.
        /// </summary>
        private static void ActivateChargeXffect(GameObject chargeFX)
        {
            if (chargeFX == null)
            {
                return;
            }

            XffectComponent[] xFComponents = chargeFX.GetComponentsInChildren<XffectComponent>(true);
            foreach (XffectComponent xeffect in xFComponents)
            {
                xeffect.Active();
            }
        }

        /// <summary>
        /// Firing needs at least beamMinChargeTime seconds in this state. After that it needs
        /// either the subclass's permission or an empty ki pool, so running out of ki forces the
        /// beam out. With the default of 1.0, nothing fires before one second.
        /// </summary>
        bool CanFireBeam()
        {
            return fixedAge >= m_beamChargeValues.beamMinChargeTime && (ChildCanFireBeam() || GetKiHandler().GetCurrentKi() <= 0);
        }

        /// <summary>
        /// Builds the fire state from the values prepared during charging and optionally stamps the
        /// current camera position into them. It then passes over the charge multiplier reached so
        /// far and queues the state on this state machine. Subclasses may override this to queue
        /// another state.
        /// </summary>
        protected virtual void GotoFireBeamState()
        {
            BaseBeamFireSkillState fireBeamState = new BaseBeamFireSkillState();

            if (m_beamFireValuesToSend.sendChargingCameraOffset)
            {
                m_beamFireValuesToSend.chargingCameraOffset = this.GetCameraPosition();
            }
            fireBeamState.InitBeamFireValues(m_beamFireValuesToSend);
            fireBeamState.SetChargeMult(this.GetChargeMult());
            this.outer.SetNextState(fireBeamState);
        }

        /// <summary>
        /// Defaults come first, then subclass values, and only then the steps that read them.
        /// Sounds and effects run on every instance. Animation, bonus stats, hover and gravity
        /// changes run only on the authority.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();

            InitSkillValuesDefault();
            InitSkillValues();

            m_handRightBone = this.characterDirection.modelAnimator.GetBoneTransform(HumanBodyBones.RightHand);
            m_handLeftBone = this.characterDirection.modelAnimator.GetBoneTransform(HumanBodyBones.LeftHand);

            //Sounds
            m_currentBeamChargeSoundEventID = MainPlugin.PlaySoundEvent(this.characterBody.gameObject, m_beamChargeValues.beamChargeSoundEventID, 100);
            m_currentBeamChargeVoiceSoundEventID = MainPlugin.PlayVoiceSoundEvent(this.characterBody.gameObject, m_beamChargeValues.beamChargeVoiceSoundEventID, 100);

            //FX
            if (m_beamChargeValues.chargeFX != null)
            {
                // Spawned at the origin. Update moves it to the hands every frame, and
                // DestroyCurrentChargeFX removes it on exit.
                m_currentChargeFX = MainPlugin.SpawnFX(m_beamChargeValues.chargeFX, Vector3.zero, Quaternion.identity, -1f);
                ActivateChargeXffect(m_currentChargeFX);

                if (m_beamChargeValues.chargeEffectLocation == EChargeEffectLocation.BOTH_HAND_DOUBLE)
                {
                    m_currentChargeFX2 = MainPlugin.SpawnFX(m_beamChargeValues.chargeFX, Vector3.zero, Quaternion.identity, -1f);
                    ActivateChargeXffect(m_currentChargeFX2);
                }
            }

            // Authority Only
            if (base.isAuthority)
            {
                //Animation
                PlaySkillAnimation(m_beamChargeValues.chargeAnimationStateName, 0, m_beamChargeValues.chargeAnimationStateLayer, true, true);

                //BonusStats
                if (m_beamChargeValues.addBSB)
                {
                    BonusStatBundle bsb = new(m_bsbName);

                    BonusStat ba = new("armor", m_beamChargeValues.bsb_baseArmorAdd);
                    bsb.AddBonusStat(ba);

                    // The movement stat receives the multiplier negated as its third argument, so
                    // the default 0.5 is passed as -0.5 with a flat part of 0. The armor stat
                    // above adds a flat 25 by default.
                    BonusStat bms = new("moveSpeed", 0f, -m_beamChargeValues.bsb_multMovementSpeed);
                    bsb.AddBonusStat(bms);

                    GetBonusStatHandler().AddBonusStatBundle(bsb);
                }

                base.m_allowHover = true;

                if (m_beamChargeValues.freezePositionDuringCharge)
                {
                    // Paired with RemoveGravityDisableCounter in OnExit under the same flag.
                    // Update also zeroes velocity each frame while the flag is set.
                    AddGravityDisableCounter();
                }
            }
        }

        public override void Update()
        {
            base.Update();

            //Charge FX
            if (m_currentChargeFX && HasValidHandBones())
            {
                // Both start at the origin. Outside BOTH_HAND_DOUBLE only firstLocation is used,
                // because the second effect exists only in that mode.
                Vector3 firstLocation = Vector3.zero;
                Vector3 secondLocation = Vector3.zero;

                switch (m_beamChargeValues.chargeEffectLocation)
                {
                    case EChargeEffectLocation.LEFT_HAND:
                        firstLocation = m_handLeftBone.transform.position;
                        break;
                    case EChargeEffectLocation.RIGHT_HAND:
                        firstLocation = m_handRightBone.transform.position;
                        break;
                    case EChargeEffectLocation.BOTH_HAND:
                        firstLocation = GetCentreHandsPosition();
                        break;
                    case EChargeEffectLocation.BOTH_HAND_DOUBLE:
                        firstLocation = m_handLeftBone.transform.position;
                        secondLocation = m_handRightBone.transform.position;
                        break;
                }

                m_currentChargeFX.transform.position = firstLocation;
                if (m_currentChargeFX2 != null)
                {
                    m_currentChargeFX2.transform.position = secondLocation;
                }
            }

            if (base.isAuthority)
            {
                // Refreshed every frame, so the fire state gets the latest camera position even
                // when GotoFireBeamState does not stamp it again.
                m_beamFireValuesToSend.chargingCameraOffset = this.GetCameraPosition();

                if (m_beamChargeValues.increaseChargeMultFromCharging)
                {
                    // The drain grows with the multiplier already reached. With the defaults, a
                    // multiplier of 1.0 gives 15 per second and 1.5 gives 15 + 30 × 0.5 = 30 per
                    // second.
                    float drainRate = m_beamChargeValues.baseKiDrainPerSecond + (m_beamChargeValues.addKiDrainPerSecond * (this.GetChargeMult() - 1.0f));
                    this.UpdateChargeMult(m_beamChargeValues.beamMinChargeTime, drainRate);
                }

                if (m_beamChargeValues.canAimDuringCharge)
                {
                    base.characterDirection.moveVector = this.GetAimRayDirectionXZ();
                    base.StartAimMode(2);
                }
                if (m_beamChargeValues.canMoveDuringCharge)
                {
                    ProcessMainStateMovement(true);
                }
                if (CanFireBeam())
                {
                    GotoFireBeamState();
                }
                if (m_beamChargeValues.freezePositionDuringCharge)
                {
                    base.characterMotor.velocity = Vector3.zero;
                }
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
        }

        /// <summary>
        /// Clears both references after destroying them, so a second call does nothing and Update's
        /// check stops placing effects.
        /// </summary>
        private void DestroyCurrentChargeFX()
        {
            if (m_currentChargeFX)
            {
                EntityState.Destroy(m_currentChargeFX);
            }
            m_currentChargeFX = null;

            if (m_currentChargeFX2)
            {
                EntityState.Destroy(m_currentChargeFX2);
            }
            m_currentChargeFX2 = null;
        }

        /// <summary>
        /// Sounds and effects are cleaned up on every instance, matching OnEnter. The
        /// authority-only block mirrors the authority-only setup.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();

            MainPlugin.StopSoundEvent(ref m_currentBeamChargeSoundEventID);
            MainPlugin.StopSoundEvent(ref m_currentBeamChargeVoiceSoundEventID);

            DestroyCurrentChargeFX();

            if (base.isAuthority)
            {
                // Remove buffs
                this.GetBonusStatHandler().RemoveBonusStatBundle(m_bsbName);

                ResetMainStateMovement();

                m_characterModelSwap.SetChestTargetLookAt(Vector3.zero);

                if (m_beamChargeValues.freezePositionDuringCharge)
                {
                    RemoveGravityDisableCounter();
                }
            }
        }

        /// <summary>
        /// Only interrupts of PrioritySkill or higher can end the charge early.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
