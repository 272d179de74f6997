/*
 * Shared RGBA colors with channels from 0 to 1 and full alpha. The fields are static but not
 * readonly, so any caller can reassign them.
 */
namespace NS_ZenbeVex;

using UnityEngine;

public static class CustomColors {

	// Color constants //
	public static Color Orange = new Color(0.9f, 0.3f, 0f, 1f);
	public static Color LightBlue = new Color(0.0f, 0.6f, 0.8f, 1f);
	public static Color Purple = new Color(0.8f, 0f, 0.8f, 1f);
	public static Color Blue = new Color(0f, 0.5f, 1f, 1f);
	public static Color LegendaryGreen = new Color(0.67f, 0.9f, 0f, 1f);
}
