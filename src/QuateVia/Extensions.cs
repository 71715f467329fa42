using System;

/// <summary>
/// String helpers used across the game.
/// </summary>
public static class StringExtensions
{
	public static bool EqualsIgnoreCase(this string a, string b)
	{
		return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
	}
}
