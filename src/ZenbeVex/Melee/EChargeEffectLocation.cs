namespace NS_ZenbeVex
{
    // Where the beam charge effect follows; BOTH_HAND_DOUBLE spawns one effect per hand
    public enum EChargeEffectLocation
    {
        LEFT_HAND,
        RIGHT_HAND,
        BOTH_HAND,
        BOTH_HAND_DOUBLE
    }
}
