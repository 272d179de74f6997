namespace NS_ZenbeVex
{
    // The name of a transformation field that a TModifier patches, with its multiplier and then its addition
    public struct TModifierElement
    {
        public string VarName;
        public float ValAdd;
        /// <summary>
        /// 1 leaves the field unchanged, and AddElement defaults to that. A struct built by default
        /// gets 0.
        /// </summary>
        public float ValMult;
    }
}
