/*
 * Describes one named stat bonus with a flat part and a fractional multiplier part, renders it as
 * colored text for display, and merges two bonuses that share a name.
 */
using UnityEngine;

namespace NS_ZenbeVex
{
    public struct BonusStat
    {
        public BonusStat(string newStatName, float newBaseValue, float newMultValue = 0f)
        {
		    StatName = newStatName;
		    BaseValue = newBaseValue;
		    MultValue = newMultValue;
	    }
	    public string StatName; // identifier
	    public float BaseValue; // flat value
	    public float MultValue; // multiplicative in decimal form e.g. new CardStat(50, 0.2f) = {50 + (50f * 0.2f)} = 60
        public string GetStatDisplay()
        {
            string display = BONUS_STAT_NAMES.ConvertStatNameToDisplayName(StatName) + ": ";
            if (BaseValue != 0.0f)
            {
                // Zero parts are skipped, so a bonus of BaseValue 5 and MultValue 0 shows only
                // "+5". Positive values are gold and negative values are red.
                display += MainPlugin.ColorText((BaseValue >= 0.0f ? "+" : "") + BaseValue.ToString(), (BaseValue > 0.0f ? "#E5C962" : "#FF0000"));
            }
            if (MultValue != 0.0f)
            {
                display += MainPlugin.ColorText((MultValue >= 0.0f ? "+" : "") + KingUtil.MultToPercent(MultValue).ToString("n0") + "%", (MultValue > 0.0f ? "#E5C962" : "#FF0000"));
            }
            return display;
        }

	    /// <summary>
	    /// a arrives as a copy, so adding to it leaves the caller's value unchanged. If the names
	    /// differ, a comes back as it was and b is silently dropped.
	    /// </summary>
	    public static BonusStat Combine(BonusStat a, BonusStat b) // guaranteed same stat by caller
        {
            if (a.StatName == b.StatName)
            {
                a.BaseValue += b.BaseValue;
                a.MultValue += b.MultValue;
            }
		    return a;
	    }
    }
}
