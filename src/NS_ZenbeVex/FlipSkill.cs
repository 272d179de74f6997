/*
 * Runs a short dodge state. On entry it plays the jump sound and the flip animation. On the
 * authoritative instance it also grants an Immune buff for the flip's 0.4 s duration, lifts the
 * body off the ground and launches it along the movement input, or along the flattened aim
 * direction when there is no input. Update then hands input handling to
 * MainPlugin.MainStatePerformInputs_Hack until that duration passes, after which the state machine
 * returns to its main state. OnExit restores the idle animation.
 */
using UnityEngine;

namespace NS_ZenbeVex
{
    public class FlipSkill : CharacterModSkillState
    {
        public static string SkillName = "Flip";
        public static float BaseKiCost = 20f;
        public const float SkillCooldown = 3f;

        private string m_animStateName = "Flip";

        private const float m_velocityY = 14f;
        private const float m_velocityXZ = 36f;
        private const float m_duration = 0.4f;
        private const float m_durationCancelTime = 0.2f;

        private Vector3 m_directionToMove = Vector3.zero;

        public override void OnEnter()
        {
            base.OnEnter();

            MainPlugin.PlaySoundEvent(gameObject, BaseSounds.jump);

            PlaySkillAnimation(m_animStateName, 0.1f, 0, false, false);

            if (isAuthority)
            {
                GetNetworkHandler().ApplyBuffNetworked(characterBody.gameObject, RoR2.RoR2Content.Buffs.Immune.buffIndex, m_duration);

                if (characterMotor.isGrounded)
                {
                    // Leaving the ground first keeps the motor from snapping the body back down,
                    // so the upward part of the launch velocity set below is not lost.
                    characterMotor.Motor.ForceUnground(0.1f);
                }

                Vector3 moveDirection = inputBank.moveVector;
                // Dropping the vertical part keeps the launch flat. The vector is not normalised,
                // so partial stick input gives a shorter dash.
                moveDirection.y = 0;
                if (moveDirection == Vector3.zero)
                    moveDirection = GetAimRayDirectionXZ();

                m_directionToMove = moveDirection;

                characterDirection.moveVector = m_directionToMove;
                // With full input of length 1 this gives 36 units per second horizontally plus 14
                // upward.
                characterMotor.velocity = m_directionToMove * m_velocityXZ + new Vector3(0, m_velocityY, 0);
            }
        }

        public override void Update()
        {
            base.Update();

            if (isAuthority)
            {
                if (fixedAge > m_duration)
                {
                    outer.SetNextStateToMain();
                    return;
                }

                // The flag fixedAge > m_durationCancelTime is passed as one of the input flags, so
                // its value changes after 0.2 s, halfway through the flip.
                MainPlugin.MainStatePerformInputs_Hack(inputBank, skillLocator, outer, isAuthority, true, true, fixedAge > m_durationCancelTime, true, true);
                return;
            }
        }

        public static string GetSkillDescription()
        {
            return string.Format(MainPlugin.CreateKiCostDescription(BaseKiCost.ToString()) + "\n"
                                + "Perform a quick flip in a direction.\n"
                                + MainPlugin.ColorText("Gain Invulnerability whilst skill is active", "#03f4fc"));
        }

        public override void OnExit()
        {
            PlaySkillAnimation("Idle", 0.1f, 0, false, false);

            base.OnExit();
        }
        public override EntityStates.InterruptPriority GetMinimumInterruptPriority()
        {
            return EntityStates.InterruptPriority.Any;
        }
    }
}
