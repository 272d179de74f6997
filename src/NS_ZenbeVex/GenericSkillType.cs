namespace NS_ZenbeVex
{
    // Indexes of a character's skill family names in CharacterModData
    public static class GenericSkillType
    {
        public const int Primary = 0;
        public const int Secondary = 1;
        public const int Utility = 2;
        public const int Special = 3;
        /// <summary>
        /// Shares the index space with 0 to 3 above, and its value comes from MainPlugin.
        /// </summary>
        public const int UniqueStat = MainPlugin.UniqueSkillFamilyIndex;
    }
}
