namespace NS_ZenbeVex
{
    // MAIN and KAIOKEN index the two-slot arrays of the current transformations; MAX_COUNT is the unset value
    public enum ETransformationType
    {
        MAIN = 0,
        KAIOKEN = 1,
        /// <summary>
        /// Equals 2, the slot count, and is never a valid slot index.
        /// </summary>
        MAX_COUNT
    }
}
