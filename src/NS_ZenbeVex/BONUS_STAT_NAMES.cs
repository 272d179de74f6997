/*
 * Turns a bonus stat key into the text shown for it, for example "regen" becomes "Health Regen".
 * Any key not listed, such as "luck", comes back unchanged.
 */
namespace NS_ZenbeVex
{
    // The display names of the bonus stat keys
    public static class BONUS_STAT_NAMES
    {
        public static string ConvertStatNameToDisplayName(string statName)
        {
            switch (statName)
            {
                case "damage": return "Damage";
                case "armor": return "Armor";
                case "attackSpeed": return "Attack Speed";
                case "moveSpeed": return "Move Speed";
                case "regen": return "Health Regen";
                case "crit": return "Crit Chance";
                default: return statName;
            }
        }
    }
}
