namespace NS_ZenbeVex
{
    // The side of the HUD an element leans towards
    public enum EHUDSkew
    {
        LEFT,
        RIGHT
    }
}
