namespace NS_ZenbeVex
{
    // What a bonus stat bundle lives as long as
    public enum ELifetimeType
    {
        /// <summary>
        /// The only value, and so also the default (0).
        /// </summary>
        Body
    }
}
