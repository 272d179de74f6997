/*
 * Implements a held Ki regeneration skill in three phases: a startup animation, a loop that adds
 * Ki every frame while the third skill button stays down, and a recovery animation before
 * returning to the main state. Timers sized from the start and end animation clip lengths drive
 * the phase changes through callbacks, while Update advances them, freezes velocity and checks the
 * button. On the authoritative instance, entry adds an armor bonus bundle, a camera shake and a
 * gravity-disable counter, and OnExit undoes each of them. The looping sound and the charge effect
 * are removed on every instance. Effect colours follow the current main transformation.
 */
using RoR2;
using UnityEngine;
using Xft;

namespace NS_ZenbeVex
{
    public class KichargeSkill : CharacterModSkillState
    {
        public const string SkillName = "Ki Charge";

        private string kiChargeStartAnimName = "KiCharge_Start_Skill";
        private string kiChargeStartAnimClipName = "KiCharge_Start_Anim";

        private string kiChargeEndAnimName = "KiCharge_End_Skill";
        private string kiChargeEndAnimClipName = "KiCharge_End_Anim";

        private string kiChargeAnimName = "KiCharge_Skill";

        /// <summary>
        /// Length in seconds of the start clip, read in OnEnter. The startup timer calls
        /// OnStartupComplete once this time has passed.
        /// </summary>
        public float StartupTime;
        public float RecoveryTime;

        private GameObject currentChargeFX;

        /// <summary>
        /// Handle of the looping charge sound, kept so OnExit can stop that loop.
        /// </summary>
        private uint m_KiChargeSoundEventID;

        public const float kiPercentIncreasePerSecond = 20f;
        public const string m_bsbName = "KiChargeBonus";
        public const float m_baseArmorAdd = 100f;

        /// <summary>
        /// Phases run Started, InProgress, Recovery, in that order, and only InProgress gains Ki.
        /// </summary>
        private enum EKiChargeState
        {
            Started,
            InProgress,
            Recovery
        }

        private ShakeEmitter m_shakeEmitter;
        protected uint m_chargeVoiceSoundID;

        private Timer m_startupTimer;
        private Timer m_recoveryTimer;
        private EKiChargeState m_currentState = EKiChargeState.Started;
        /// <summary>
        /// Grounded state captured at entry. It selects animation layer 0 when grounded and layer 1
        /// when airborne, and picks 100 versus 50 bonus armor.
        /// </summary>
        private bool m_usedOnGround;

        public static string GetSkillDescription()
        {
            return ConstructSkillDescription(kiPercentIncreasePerSecond);
        }

        public static string ConstructSkillDescription(float kiIncreasePerSecond)
        {
            return "Hold and Regenerate " + MainPlugin.ColorText(kiIncreasePerSecond.ToString() + "% Ki", "#03bcff") + " Per Second!";
        }

        public virtual float GetKiPercentIncreasePerSecond()
        {
            return kiPercentIncreasePerSecond;
        }

        protected virtual bool CanContinueCharging()
        {
            return inputBank.skill3.down;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            m_animationSpeedMulti = 1.5f;
            m_skillAttackSpeedCap = 10f;

            m_currentState = EKiChargeState.Started;
            StartupTime = GetAnimationTime(kiChargeStartAnimClipName);
            RecoveryTime = GetAnimationTime(kiChargeEndAnimClipName);

            m_startupTimer = new Timer(StartupTime, OnStartupComplete);
            // The recovery timer is given OnRecoveryStarted as well as OnRecoveryComplete. It is
            // first restarted from Update, once charging stops.
            m_recoveryTimer = new Timer(RecoveryTime, OnRecoveryComplete, OnRecoveryStarted);

            m_usedOnGround = characterMotor.isGrounded;

            m_startupTimer.Restart();

            if (isAuthority)
            {
                PlaySkillAnimation(kiChargeStartAnimName, 0.1f, (m_usedOnGround == false) ? 1 : 0);

                BonusStatBundle bsBundle = new BonusStatBundle(m_bsbName);
                // Grounded use adds 100 armor and airborne use adds 50.
                BonusStat armorBStat = new BonusStat("armor", (m_usedOnGround) ? m_baseArmorAdd : 50, 0f);
                bsBundle.AddBonusStat(armorBStat);
                // The bundle is registered under m_bsbName so OnExit can remove the same bundle by
                // that name.
                GetBonusStatHandler().AddBonusStatBundle(bsBundle, ELifetimeType.Body);

                Wave wave = new Wave()
                {
                    amplitude = 0.1f,
                    frequency = 7f,
                    cycleOffset = 0f
                };
                // The shake is given float.MaxValue as its duration, so it lasts until OnExit
                // destroys m_shakeEmitter.
                m_shakeEmitter = ShakeEmitter.CreateSimpleShakeEmitter(transform.position, wave, float.MaxValue, 200f, false);

                // Together with the velocity zeroed in Update, this holds the body in place even
                // in mid-air. OnExit removes the counter.
                AddGravityDisableCounter();
            }

            MainPlugin.PlayVoiceSoundEvent(characterBody.gameObject, m_chargeVoiceSoundID, 50);
        }

        public override void Update()
        {
            base.Update();

            if (currentChargeFX != null)
            {
                // The effect is spawned as its own object, so it is moved to the body every frame
                // and recoloured in case the transformation changes.
                currentChargeFX.transform.position = transform.position;

                if (ShouldModifyKiChargeColor())
                {
                    ModifyKiChargeColor(GetKiChargeColour(), currentChargeFX);
                }
            }

            // Phase timing runs only where the state is simulated, which is the authority or a
            // server doppelganger.
            if (isAuthority || IsServerDoppelganger())
            {
                m_startupTimer.Update(Time.deltaTime);
                m_recoveryTimer.Update(Time.deltaTime);

                characterMotor.velocity = Vector3.zero;

                if (m_currentState == EKiChargeState.InProgress)
                {
                    // An efficiency of 1 adds the full per-second rate.
                    OnUpdateKiCharge(1f);

                    // When charging can no longer continue, the state moves to Recovery and
                    // restarts the end timer. The state ends when that timer completes.
                    if (!CanContinueCharging())
                    {
                        m_currentState = EKiChargeState.Recovery;
                        m_recoveryTimer.Restart();
                    }
                }
            }
        }

        protected virtual void OnUpdateKiCharge(float effeciencyMult)
        {
            // No Ki is added when no Ki handler is found.
            if (!GetKiHandler())
            {
                return;
            }
            // The gain per frame is max Ki times KingUtil.PercentToMult of the per-second
            // percentage, times effeciencyMult and Time.deltaTime. For example, if that multiplier
            // is 0.2 and max Ki is 100, a 0.05 s frame adds 1 Ki.
            float totalAmountToIncrease = GetKiHandler().GetMaxKi() * KingUtil.PercentToMult(GetKiPercentIncreasePerSecond());
            totalAmountToIncrease *= effeciencyMult;
            GetKiHandler().AddCurrentKi(totalAmountToIncrease * Time.deltaTime);
        }

        protected virtual GameObject GetKiChargeFXPrefab()
        {
            return BaseAssets.KiChargeFX;
        }

        protected virtual GameObject GetKiChargeEndFXPrefab()
        {
            return BaseAssets.KiChargeEnd_FX;
        }

        protected virtual bool ShouldModifyKiChargeColor()
        {
            return true;
        }

        private void SpawnKiChargeFX()
        {
            // This is passed -1 as its lifetime, and OnExit destroys it directly. The end effect
            // below is given 5 s instead.
            currentChargeFX = MainPlugin.SpawnFX(GetKiChargeFXPrefab(), transform.position, Quaternion.identity, -1f);
        }

        public override void OnExit()
        {
            base.OnExit();

            if (currentChargeFX)
            {
                Destroy(currentChargeFX);
                currentChargeFX = null;
            }

            // This runs on every instance, because OnStartupComplete starts the loop outside its
            // authority check.
            MainPlugin.StopSoundEvent(ref m_KiChargeSoundEventID);

            if (isAuthority)
            {
                RemoveGravityDisableCounter();

                PlaySkillAnimation("UpperIdle", 0.1f, 1);
                PlaySkillAnimation("Idle", 0.1f);

                GetBonusStatHandler().RemoveBonusStatBundle(m_bsbName);

                // Ends the open-ended shake created in OnEnter.
                Destroy(m_shakeEmitter);
            }
        }

        private void OnStartupComplete()
        {
            if (isAuthority)
            {
                // Only the authority moves to InProgress, the phase in which Update adds Ki.
                m_currentState = EKiChargeState.InProgress;
                PlaySkillAnimation(kiChargeAnimName, 0.1f, (m_usedOnGround == false) ? 1 : 0);
            }

            // The returned event id is kept for OnExit.
            m_KiChargeSoundEventID = MainPlugin.PlaySoundEvent(characterBody.gameObject, BaseSounds.kicharge_loop);
            MainPlugin.PlaySoundEvent(characterBody.gameObject, BaseSounds.kicharge_start);

            SpawnKiChargeFX();
        }

        private void OnRecoveryStarted()
        {
            MainPlugin.PlaySoundEvent(characterBody.gameObject, BaseSounds.kicharge_end);

            GameObject fx = MainPlugin.SpawnFX(GetKiChargeEndFXPrefab(), transform.position, Quaternion.identity, 5f);
            // The end effect is tinted once at spawn, unlike the loop effect that Update recolours
            // each frame.
            ModifyKiChargeColor(GetKiChargeColour(), fx);

            PlaySkillAnimation(kiChargeEndAnimName, 0.1f, (m_usedOnGround == false) ? 1 : 0);
        }

        private void OnRecoveryComplete()
        {
            outer.SetNextStateToMain();
        }

        public override EntityStates.InterruptPriority GetMinimumInterruptPriority()
        {
            return EntityStates.InterruptPriority.PrioritySkill;
        }

        #region Kaioken Stuffs
        protected virtual Color GetKiChargeColour()
        {
            MainTransformationState mtState = GetTransformationHandler().GetCurrentTransformationState(ETransformationType.MAIN) as MainTransformationState;
            // Falls back to white when the current main transformation is not a
            // MainTransformationState.
            if (mtState == null) 
                return Color.white;

            return mtState.GetKiChargeColor();
        }

        /// <summary>
        /// Does nothing when the handler is null or the current main state is not a
        /// MainTransformationState.
        /// </summary>
        public static void ModifyKiChargeColor(TransformationHandler transformationHandler, GameObject kiChargeFX)
        {
            if (transformationHandler != null)
            {
                MainTransformationState mtState = transformationHandler.GetCurrentTransformationState(ETransformationType.MAIN) as MainTransformationState;
                if (mtState != null)
                {
                    KichargeSkill.ModifyKiChargeColor(mtState.GetKiChargeColor(), kiChargeFX);
                }
            }
        }

        public static void ModifyKiChargeColor(Color newColor, GameObject kiChargeFX)
        {
            // GetComponentInChildren returns only the first match, including the object itself, so
            // one EffectLayer and one ParticleSystem at most receive the colour.
            EffectLayer textureLayerComponent = kiChargeFX.GetComponentInChildren<EffectLayer>();
            if (textureLayerComponent != null)
            {
                textureLayerComponent.Color1 = newColor;
            }

            ParticleSystem particleSystem = kiChargeFX.GetComponentInChildren<ParticleSystem>();
            if (particleSystem != null)
            {
                // MainModule is a struct view onto the particle system, so writing through this
                // copy still changes the system.
                ParticleSystem.MainModule particleSystemMain = particleSystem.main;
                particleSystemMain.startColor = newColor;
            }
        }
        #endregion
    }
}
