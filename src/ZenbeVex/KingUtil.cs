/*
 * Small static helpers: percent to multiplier, multiplier to percent and minutes to seconds
 * conversions, tooltip setup on a UI object, and splitting a comma-separated string into a list.
 */
using RoR2;
using RoR2.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace NS_ZenbeVex
{
	public static class KingUtil
	{
		public static float PercentToMult(float percentVal)
		{
			// Float division, for example 25 gives 0.25.
			return percentVal / 100;
		}

		public static float PercentToMult(int percentVal)
		{
			// Dividing by 100f keeps this from being integer division: 25 gives 0.25 here, where
			// 25 / 100 would give 0.
			return (percentVal / 100f);
		}

		public static float MultToPercent(float multVal)//1.2 1.3
		{
			return multVal * 100;// 120% 130%
		}

		public static float MultToPercent(int multVal)
		{
			return multVal * 100f;
		}

		public static float MinutesToSeconds(float minutes)
		{
			return minutes * 60;
		}

		public static float MinutesToSeconds(int minutes)
		{
			return minutes * 60f;
		}

		public static TooltipProvider SetupTooltipProvider(GameObject tooltipHolderGO)
		{
			TooltipProvider tooltip = tooltipHolderGO.GetComponent<TooltipProvider>();
			if (tooltip == null)
			{
				tooltip = tooltipHolderGO.gameObject.AddComponent<TooltipProvider>();
				tooltip.titleColor = Color.black;
				tooltip.bodyColor = Color.black;
			}

			// A GraphicRaycaster on the parent lets the UI receive the pointer events the tooltip
			// relies on; the object must have a parent.
			if (tooltipHolderGO.transform.parent.GetComponent<GraphicRaycaster>() == null)
				tooltipHolderGO.transform.parent.gameObject.AddComponent<GraphicRaycaster>();
			return tooltip;
		}

		public static List<string> CreateListFromString(string stringValue)
		{
			List<string> textToList = new List<string>();
			// Split keeps spaces and empty entries, so "a, b" gives "a" and " b".
			textToList.AddRange(stringValue.Split(','));
			return textToList;
		}
	}
}
