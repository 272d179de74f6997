namespace NS_ZenbeVex
{
    // Where the beam is fired from; CUSTOM uses BeamFireValues.customFireBeamLocation
    public enum EFireBeamLocation
    {
        LEFT_HAND,
        RIGHT_HAND,
        BOTH_HAND,
        CUSTOM
    }
}
