namespace NS_ZenbeVex
{
    public static class BONUS_STAT_NAMES
    {
        public static string ConvertStatNameToDisplayName(string statName) { return statName; }
    }
}
