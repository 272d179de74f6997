/*
 * Asks the other players to join a duo skill. On entry, the authoritative side plays the request
 * animation and the voice line whose id is set in m_requestVoiceSoundID. Update then waits up to 2
 * seconds for any handler in m_otherDuoSkillHandlers to report acceptance. The first accepting
 * handler in list order is passed to ActivateDuoSkill and the refund is cancelled. If time runs
 * out, the state returns to main and OnExit gives the duo skill back for the stage.
 */
using EntityStates;
using UnityEngine;

namespace NS_ZenbeVex
{
    public class DuoRequestSkill : BaseDuoSkill
    {
        // Timer until skill ends
        private const float MAX_REQUEST_TIME = 2f;

        private DuoSkillHandler m_duoSkillHandler;

        /// <summary>
        /// Starts true so any exit without an acceptance, whether a timeout or an interruption,
        /// refunds the use.
        /// </summary>
        private bool m_refundDuoSkillUsage = true;
        public uint m_requestVoiceSoundID;

        public override void OnEnter()
        {
            // Cleared before base.OnEnter is called, so the value is already in place for anything
            // the base does on entry.
            m_enableEarlySafetyExits = false;

            base.OnEnter();

            m_duoSkillHandler = GetComponent<DuoSkillHandler>();

            if (isAuthority)
            {
                GetNetworkHandler().PlayAnimationNetworked(characterDirection.gameObject, "DuoSkillRequest", 0.1f);
                // Set from outside before entry; the state never assigns it.
                GetNetworkHandler().PlaySoundNetworked(base.gameObject, m_requestVoiceSoundID, 100, true);
            }
        }

        public override void Update()
        {
            base.Update();

            if (isAuthority)
            {
                // if the max time is up, return to main
                if (fixedAge > MAX_REQUEST_TIME)
                {
                    outer.SetNextStateToMain();
                    return;
                }

                // The list is scanned in order every frame, and the first accepted handler wins;
                // the early return stops any further checks this frame.
                foreach (DuoSkillHandler duoSkillHandler in m_otherDuoSkillHandlers)
                {
                    if (duoSkillHandler.m_duoSkillAccepted)
                    {
                        // Cleared before activation so that leaving this state afterwards does not
                        // hand the duo skill back.
                        m_refundDuoSkillUsage = false;

                        m_duoSkillHandler.ActivateDuoSkill(true, duoSkillHandler);
                        return;
                    }
                }
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
        }

        public override void OnExit()
        {
            base.OnExit();

            // The refund happens on authority only, and only when no handler accepted.
            if (isAuthority && m_refundDuoSkillUsage)
            {
                RefundDuoSkillUsage();
            }
        }

        private void RefundDuoSkillUsage()
        {
            m_duoSkillHandler.SetCanUseDuoSkillForStage(true, true);
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Stun;
        }
    }
}
