/*
 * Plays a transformation cutscene on the authority. It grounds and freezes the body, plays an
 * animation, shakes the camera, grants protection buffs by transformation type, and tells the
 * transformation handler that transforming has started. A timer started on entry calls
 * OnTransformed after m_transformationTime, which performs the actual transform and invokes
 * m_onTransformed. Separately, once fixedAge passes cutsceneTime the state returns to main, and
 * OnExit runs m_onExit and restores gravity and the idle animations. The public fields are read
 * from OnEnter onward.
 */
using System;
using RoR2;
using UnityEngine;

namespace NS_ZenbeVex
{
    public class TransformationCutsceneState : CharacterModSkillState
    {
        /// <summary>
        /// Index into TransformationBank. Both properties below look it up again on each access.
        /// </summary>
        public int m_transformationStateIndex = -1;
        public float cutsceneTime;
        public bool forceToGround = true;
        public bool m_shakeCamera = true;
        public bool lerpingZoomCam;
        public bool instantZoomCam;
        public string AnimationStateToPlay = "";
        public int AnimationStateToPlayLayer;
        public float m_transformationTime = 0;
        public bool m_playCutsceneStartAura = true;
        public bool m_invulnerableForMainTransformation = true;

        private Timer m_transformationTimer;

        public Action m_onTransformed;
        public Action m_onExit;

        protected TransformationState m_tState {  get { return TransformationBank.GetRuntimeTransformationState(m_transformationStateIndex); } }
        /// <summary>
        /// The same lookup cast to MainTransformationState, which is null when the state is some
        /// other kind.
        /// </summary>
        protected MainTransformationState m_mtState { get { return TransformationBank.GetRuntimeTransformationState(m_transformationStateIndex) as MainTransformationState; } }

        public override void OnEnter()
        {
            base.OnEnter();

            if (!isAuthority) return;

            // OnTransformed runs from this timer in Update, so the transform happens only if
            // m_transformationTime is reached before fixedAge passes cutsceneTime and the state
            // exits.
            m_transformationTimer = new Timer(m_transformationTime, OnTransformed);
            m_transformationTimer.Restart();

            m_canBeStunned = false;

            if (forceToGround) TeleportToGround_Hack();

            if (!string.IsNullOrEmpty(AnimationStateToPlay))
            {
                PlaySkillAnimation(AnimationStateToPlay, 0.2f, AnimationStateToPlayLayer);
            }

            AddGravityDisableCounter();

            if (m_shakeCamera)
            {
                Wave wave = new Wave()
                {
                    amplitude = 0.1f,
                    frequency = 180f,
                    cycleOffset = 0f
                };
                // The shake stops 0.65 s before the cutscene ends, so a 3 s cutscene shakes for
                // 2.35 s.
                ShakeEmitter.CreateSimpleShakeEmitter(transform.position, wave, cutsceneTime - 0.65f, 200f, false);
            }

            if (m_tState != null)
            {
                if (m_tState.GetTransformationType() == ETransformationType.MAIN)
                {
                    // Main transformations get Immune for the cutscene plus 2 s, or ArmorBoost for
                    // the cutscene plus 0.5 s when invulnerability is turned off. Kaioken gets the
                    // same ArmorBoost.
                    if (m_invulnerableForMainTransformation)
                    {
                        GetNetworkHandler().ApplyBuffNetworked(characterBody.gameObject, RoR2.RoR2Content.Buffs.Immune.buffIndex, cutsceneTime + 2f);
                    }
                    else
                    {
                        GetNetworkHandler().ApplyBuffNetworked(characterBody.gameObject, RoR2.RoR2Content.Buffs.ArmorBoost.buffIndex, cutsceneTime + 0.5f);
                    }
                }
                else if(m_tState.GetTransformationType() == ETransformationType.KAIOKEN)
                {
                    GetNetworkHandler().ApplyBuffNetworked(characterBody.gameObject, RoR2.RoR2Content.Buffs.ArmorBoost.buffIndex, cutsceneTime + 0.5f);
                }
            }

            GetNetworkHandler().PlaySoundNetworked(gameObject, BaseSounds.rumble);

            GetTransformationHandler().OnStartTransforming(m_tState);

            // The start aura needs a main transformation that has an aura set, with
            // m_playCutsceneStartAura on. It is created through the handler and also spawned as
            // networked FX, both for 10 s.
            if (m_tState != null && m_tState.GetTransformationType() == ETransformationType.MAIN && m_mtState != null && m_playCutsceneStartAura && m_mtState.GetCutsceneStartAura() != null)
            {
                GetTransformationHandler().CreateStartAura(m_mtState.GetCutsceneStartAura(), 10f);
                GetNetworkHandler().SpawnFXNetworked(m_mtState.GetCutsceneStartAura(), transform.position, Quaternion.identity, 10f);
            }
        }

        public override void Update()
        {
            base.Update();

            if (!isAuthority) return;

            m_transformationTimer.Update(Time.deltaTime);

            characterMotor.velocity = Vector3.zero;

            if (lerpingZoomCam)
            {
                bool snapToTargetZoom = false;
                Vector3 calculatedOriginalCameraPosition = GetCalculatedOriginalCameraPosition(out snapToTargetZoom);
                // The target is 75% of the original offset, lowered by 1. An original of (0,2,-8)
                // gives (0,0.5,-6), and halfway through the cutscene the lerp is at (0,1.25,-7).
                Vector3 calculatedTargetCameraPosition = calculatedOriginalCameraPosition * 0.75f - new Vector3(0f, 1f, 0f);
                // fixedAge / cutsceneTime reaches 1 at the end, and Vector3.Lerp clamps any value
                // past that.
                AddCameraPositionOverride(Vector3.Lerp(GetCalculatedOriginalCameraPosition(out snapToTargetZoom), calculatedTargetCameraPosition, fixedAge / cutsceneTime), "TransformationCutsceneState");
            }

            if (fixedAge > cutsceneTime)
            {
                outer.SetNextStateToMain();
                return;
            }
        }

        public override void OnExit()
        {
            base.OnExit();

            if (!isAuthority) return;

            // m_onExit runs before gravity is restored and the animations are reset.
            if (m_onExit != null) m_onExit();

            RemoveGravityDisableCounter();

            PlaySkillAnimation("Idle", 0.1f);
            PlaySkillAnimation("UpperIdle", 0f, 1);
        }

        protected virtual void OnTransformed()
        {
            Wave wave = new Wave()
            {
                amplitude = 0.4f,
                frequency = 180f,
                cycleOffset = 0f
            };
            ShakeEmitter.CreateSimpleShakeEmitter(transform.position, wave, 0.7f, 200f, false);

            // Applies the transformation by index once the timer completes.
            GetTransformationHandler().TransformInto(m_transformationStateIndex, true, true);

            if (m_onTransformed != null) m_onTransformed();
        }
    }
}
