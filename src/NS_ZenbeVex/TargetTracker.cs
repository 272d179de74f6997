/*
 * Picks the target afresh on each physics step: it gathers colliders in a sphere around the aim
 * origin, keeps the living bullseye hurtboxes of other teams, and chooses the nearest one within
 * the angle of the aim direction. The result is null when nothing qualifies or the body has no
 * input bank or team component. Other components read the target through the two getters.
 */
using RoR2;
using UnityEngine;

namespace NS_ZenbeVex
{
    // Keeps the enemy the body is aiming at: the nearest hurtbox of another team, within range and inside a cone around the aim
    public class TargetTracker : MonoBehaviour
    {
        /// <summary>
        /// Radius of the search sphere, in world units, around the aim origin.
        /// </summary>
        public float m_maxTrackingDistance = 40.0f;
        /// <summary>
        /// Largest angle in degrees between the aim direction and the direction to the target; the
        /// cone is twice as wide.
        /// </summary>
        public float m_maxTrackingAngle = 30.0f;

        private HurtBox m_trackingTarget;
        private InputBankTest m_inputBank;
        private TeamComponent m_teamComponent;

        public HurtBox GetTrackingTarget()
        {
            return m_trackingTarget;
        }

        public GameObject GetTrackingTargetAsGO()
        {
            // Gives the object of the target's HealthComponent rather than the hurtbox's own
            // object.
            return m_trackingTarget != null ? m_trackingTarget.healthComponent.gameObject : null;
        }

        private void Awake()
        {
            m_inputBank = GetComponent<InputBankTest>();
            m_teamComponent = GetComponent<TeamComponent>();
        }

        private void FixedUpdate()
        {
            m_trackingTarget = SearchForTarget();
        }

        private HurtBox SearchForTarget()
        {
            if (m_inputBank == null || m_teamComponent == null)
            {
                return null;
            }

            Ray aimRay = m_inputBank.GetAimRay();
            HurtBox bestTarget = null;
            float bestDistance = float.MaxValue;
            foreach (Collider collider in Physics.OverlapSphere(aimRay.origin, m_maxTrackingDistance, LayerIndex.entityPrecise.mask))
            {
                HurtBox hurtBox = collider.GetComponent<HurtBox>();
                // A body's bullseye hurtbox stands for it; other hurtboxes, dead bodies and the
                // body's own team are skipped.
                if (hurtBox == null || !hurtBox.isBullseye || hurtBox.healthComponent == null || !hurtBox.healthComponent.alive || hurtBox.teamIndex == m_teamComponent.teamIndex)
                {
                    continue;
                }

                Vector3 toTarget = hurtBox.transform.position - aimRay.origin;
                float distance = toTarget.magnitude;
                // Distance is compared only among hurtboxes inside the cone: with a 30° angle, one
                // 35 units away at 20° beats one 10 units away at 45°.
                if (distance < bestDistance && Vector3.Angle(aimRay.direction, toTarget) <= m_maxTrackingAngle)
                {
                    bestTarget = hurtBox;
                    bestDistance = distance;
                }
            }

            return bestTarget;
        }
    }
}
