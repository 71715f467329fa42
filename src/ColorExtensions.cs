/*
 * Converts Unity colours to and from packed ARGB integers.
 */
using UnityEngine;

/// <summary>Colours packed as 0xAARRGGBB.</summary>
public static class ColorExtensions
{
	public static Color ARGBUIntToColor(uint argb)
	{
		// Each byte cast keeps the low eight bits of its shift.
		return new Color32((byte)(argb >> 16), (byte)(argb >> 8), (byte)argb, (byte)(argb >> 24));
	}

	public static uint ColorToARGBUInt(Color color)
	{
		Color32 c = color;
		return (uint)c.a << 24 | (uint)c.r << 16 | (uint)c.g << 8 | c.b;
	}
}
