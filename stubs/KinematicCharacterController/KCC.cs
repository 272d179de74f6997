// Stand-in for the Kinematic Character Controller package: the motor component that holds a character's
// capsule and settings and moves its transform, and the controller base class (RoR2's CharacterMotor)
// that it drives. The simulation itself (velocity, gravity, the floor) is CharacterMotor's, run after each
// fixed step; this motor applies what it is asked to: ForceUnground keeps the character off the ground
// for the given time, SetPosition moves it at once, MoveCharacter moves it at the next simulation step.
// The stand-in has no collision geometry besides the stage's floor, so collidable layers change nothing.
using UnityEngine;

namespace KinematicCharacterController
{
    public abstract partial class BaseCharacterController : MonoBehaviour
    {
        public KinematicCharacterMotor Motor { get; private set; }

        internal void SetupCharacterMotor(KinematicCharacterMotor motor) => Motor = motor;
    }

    public partial class KinematicCharacterMotor : MonoBehaviour
    {
        public Rigidbody AttachedRigidbodyOverride;
        public CapsuleCollider Capsule;
        public BaseCharacterController CharacterController;
        public bool DiscreteCollisionEvents;
        public float GroundDetectionExtraDistance;
        public bool HasPlanarConstraint;
        public bool InteractiveRigidbodyHandling = true;
        public bool LedgeAndDenivelationHandling = true;
        public float MaxStableDenivelationAngle = 60f;
        public float MaxStableDistanceFromLedge = 0.5f;
        public float MaxStableSlopeAngle = 60f;
        public float MaxStepHeight = 0.5f;
        public float MinRequiredStepDepth = 0.1f;
        public Vector3 PlanarConstraintAxis = Vector3.forward;
        public bool PreserveAttachedRigidbodyMomentum = true;
        public RigidbodyInteractionType RigidbodyInteractionType;
        public StepHandlingMethod StepHandling = StepHandlingMethod.None;

        private float m_mustUngroundTime;
        private Vector3? m_movePosition;

        internal bool MustUnground => m_mustUngroundTime > 0f;

        private void Awake()
        {
            if (CharacterController) CharacterController.SetupCharacterMotor(this);
        }

        public void ForceUnground(float time = 0.1f) => m_mustUngroundTime = Mathf.Max(m_mustUngroundTime, time);

        public void MoveCharacter(Vector3 toPosition) => m_movePosition = toPosition;

        /// <summary>
        /// bypassInterpolation is ignored in this stub. In the package, true also resets the
        /// interpolation start position, so the move is not smoothed.
        /// </summary>
        public void SetPosition(Vector3 position, bool bypassInterpolation = true)
        {
            transform.position = position;
            m_movePosition = null;
        }

        public void RebuildCollidableLayers() { }

        // One simulation step: the pending MoveCharacter target, then the displacement
        internal void Simulate(Vector3 displacement, float deltaTime)
        {
            if (m_movePosition.HasValue) { transform.position = m_movePosition.Value; m_movePosition = null; }
            transform.position += displacement;
            m_mustUngroundTime = Mathf.Max(0f, m_mustUngroundTime - deltaTime);
        }
    }

    public enum RigidbodyInteractionType : int { None = 0 }
    public enum StepHandlingMethod : int { None = 0 }
}
