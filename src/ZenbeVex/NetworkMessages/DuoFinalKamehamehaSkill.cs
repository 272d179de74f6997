/*
 * Runs the combined beam for both members of a duo. On the authoritative side, entry locks Ki,
 * turns off collision and gravity, grants immunity for 9.6 seconds and moves the follower beside
 * the leader. Until 5.6 seconds of fixedAge pass, Update keeps both characters facing the leader's
 * aim. Then OnFired plays the fire animation and, on authority, hands off to a
 * BaseBeamFireSkillState fired from the midpoint of the pair. Velocity is zeroed every frame on
 * authority, and OnExit undoes the entry changes.
 */
using EntityStates;
using RoR2;
using System.Linq;
using UnityEngine;

namespace NS_ZenbeVex
{
    public abstract class DuoFinalKamehamehaSkill : BaseDuoSkill
    {
        #region AnimStates
        private const string SKILL_CHARGE_ANIMATION_STATE_NAME = "DuoFinalKamehameha_0";
        private const string SKILL_FIRE_ANIMATION_STATE_NAME = "DuoFinalKamehameha_1";
        #endregion

        private const float FIRE_TIME = 5.6f;
        private const float SKILL_END_TIME = 8.6f;
        private const float BEAM_DURATION = 3f;
        private const float POSITIONAL_GAP = 1.2f;
        private const float DAMAGE_MULT = 100f;

        private bool m_fired = false;
        private Vector3 m_firingDirection;
        private GameObject m_currentKiChargeFX;

        private void MoveToPosition()
        {
            // The follower is placed 1.2 units to the side of the other player. With a firing
            // direction of (0,0,1), Cross(up, forward) gives (1,0,0), so the follower lands 1.2
            // units along +x. A straight vertical firing direction gives a zero offset, placing
            // the follower on the other player.
            Vector3 newPosition = m_selectedOtherDuoSkillHandler.transform.position + (GetMoveToPositionOffset() * POSITIONAL_GAP);
            characterMotor.Motor.MoveCharacter(newPosition);
        }

        /// <summary>
        /// Virtual so subclasses can choose the side. Normalizing keeps the gap at 1.2 however
        /// steeply the leader aims.
        /// </summary>
        protected virtual Vector3 GetMoveToPositionOffset()
        {
            // return either left or right of the other user
            return Vector3.Cross(Vector3.up, m_firingDirection).normalized;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            // Spawned on every instance, not just authority, so all clients see the charge aura;
            // OnExit destroys it.
            m_currentKiChargeFX = MainPlugin.SpawnFX(BaseAssets.KiChargeFX, transform.position, Quaternion.identity, -1);

            if (isAuthority)
            {
                MainPlugin.DebugLog("DuoFinalKamehamehaSkill Started! : m_isLeader = " + m_isLeader);

                // Collision is restored in OnExit; gravity, Ki lock and the rest follow the same
                // pairing.
                SetCharacterCollisionEnabled(false);

                GetNetworkHandler().PlayAnimationNetworked(characterDirection, SKILL_CHARGE_ANIMATION_STATE_NAME);
                if (m_isLeader)
                {
                    GetNetworkHandler().PlaySoundNetworked(characterBody.gameObject, BaseSounds.duoskill_finalkamehameha_charge_voice, 100, true);
                }

                GetTransformationHandler().CycleMainTransformation(true, true);

                // lock the Ki consumed gauge during the playing of this skill
                GetKiHandler().SetLockCurrentKi(true);

                // if on the follower, face the leader
                if (!m_isLeader)
                {
                    // The leader's aim must be stored before MoveToPosition, because the side
                    // offset is computed from m_firingDirection.
                    m_firingDirection = m_selectedOtherDuoSkillHandler.GetComponent<InputBankTest>().GetAimRay().direction;

                    MoveToPosition();

                    GetNetworkHandler().PlaySoundNetworked(characterBody.gameObject, BaseSounds.transmission);
                }

                AddGravityDisableCounter();

                // Prevent taking damage for the duration of the skill
                GetNetworkHandler().ApplyBuffNetworked(characterBody.gameObject, RoR2Content.Buffs.Immune.buffIndex, SKILL_END_TIME + 1f);

                MainPlugin.CreateCameraShake(transform.position, FIRE_TIME, 100, 0.25f, 180, 0, false);
            }
        }

        public override void Update()
        {
            base.Update();

            if (m_currentKiChargeFX != null)
            {
                m_currentKiChargeFX.transform.position = transform.position;
                KichargeSkill.ModifyKiChargeColor(GetTransformationHandler(), m_currentKiChargeFX);
            }

            if (!m_fired)
            {
                // force both players to face the same direction
                if (isAuthority)
                {
                    // Each frame the follower copies the leader's current aim, while the leader
                    // uses its own, so both fire the same way.
                    if (!m_isLeader)
                    {
                        Vector3 otherSkillHandlerAimDirection = m_selectedOtherDuoSkillHandler.GetComponent<InputBankTest>().GetAimRay().direction;
                        characterDirection.moveVector = otherSkillHandlerAimDirection.normalized;

                        m_firingDirection = otherSkillHandlerAimDirection;
                    }
                    else
                    {
                        m_firingDirection = GetAimRayDirection();
                        characterDirection.moveVector = GetAimRayDirection();
                    }
                }

                if (fixedAge > FIRE_TIME)
                {
                    m_fired = true;
                    OnFired();
                }
            }

            else
            {
                // Returns to the main state after 8.6 seconds if the state is still running then.
                if (isAuthority && fixedAge > SKILL_END_TIME)
                {
                    outer.SetNextStateToMain();
                    return;
                }
            }

            // prevent characters from being moved by Final Kamehameha hits
            if (isAuthority)
            {
                // Zeroing velocity every frame holds both characters in place against knockback.
                characterMotor.velocity = Vector3.zero;
            }
        }

        private void OnFired()
        {
            // The fire animation plays on every instance, but the fire sounds come only from the
            // leader so they are heard once.
            PlaySkillAnimation(SKILL_FIRE_ANIMATION_STATE_NAME, 0.1f, 0, true, true);

            if (isAuthority)
            {
                MainPlugin.CreateCameraShake(transform.position, BEAM_DURATION, 100, 0.7f, 180, 0, false);

                if (m_isLeader)
                {
                    GetNetworkHandler().PlaySoundNetworked(gameObject, BaseSounds.duoskill_finalkamehameha_fire);
                    GetNetworkHandler().PlaySoundNetworked(this.gameObject, BaseSounds.beam_fire_3);
                }
                FireBeam();
            }
        }

        private void FireBeam()
        {
            // Only the leader sets beamFX, so the follower's beam keeps whatever FX InitDefaults
            // gives. Both beams start at the midpoint of the two characters; with the follower 1.2
            // units from the leader, that point is 0.6 from each.
            BaseBeamFireSkillState nextState = new BaseBeamFireSkillState();
            BeamFireValues newBeamFireVals = new BeamFireValues();
            newBeamFireVals.InitDefaults();

            newBeamFireVals.fireAnimationStateName = "";
            if (m_isLeader)
                newBeamFireVals.beamFX = BaseAssets.FinalKamehamehaFX;
            newBeamFireVals.beamDuration = BEAM_DURATION;
            newBeamFireVals.beamBaseDamageMult = 50;
            newBeamFireVals.fireBeamLocation = EFireBeamLocation.CUSTOM;
            newBeamFireVals.customFireBeamLocation = (transform.position + m_selectedOtherDuoSkillHandler.transform.position) / 2;
            newBeamFireVals.beamBaseRange = 200;
            newBeamFireVals.beamBaseRadius = 2.5f;
            newBeamFireVals.scaleBeamVisuals = false;

            nextState.InitBeamFireValues(newBeamFireVals);
            nextState.SetChargeMult(1);

            outer.SetNextState(nextState);
        }

        public override void OnExit()
        {
            base.OnExit();

            // Runs on every instance because the FX was spawned on every instance; the rest is
            // authority-only, like its setup.
            if (m_currentKiChargeFX != null)
            {
                Destroy(m_currentKiChargeFX);
                m_currentKiChargeFX = null;
            }

            if (isAuthority)
            {
                RemoveGravityDisableCounter();

                SetCharacterCollisionEnabled(true);

                GetKiHandler().SetLockCurrentKi(false);
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            // Stun priority keeps lower-priority interruptions from cutting the skill short.
            return InterruptPriority.Stun;
        }
    }
}
