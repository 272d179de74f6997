namespace NS_ZenbeVex
{
    // Which hair object a transformation shows; NONE shows no hair mesh
    public enum EHairIndex
    {
        /// <summary>
        /// NORMAL is the default (0) value of an unset EHairIndex field.
        /// </summary>
        NORMAL,
        SSJ,
        SSJ3,
        UI,
        SSJA,
        SSJC,
        NONE
    }
}
