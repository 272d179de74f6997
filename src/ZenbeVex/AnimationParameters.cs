namespace NS_ZenbeVex
{
    // The locomotion animator parameters that the authority sends to the other copies of its body
    public struct AnimationParameters
    {
        public bool isMoving;
        public bool isGrounded;
        public float isGroundedFloat;
        public float moveSpeedScale;
        public float speedScale;
    }
}
