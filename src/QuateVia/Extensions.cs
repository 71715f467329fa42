using System;
using System.Collections.Generic;

/// <summary>
/// String helpers used across the game.
/// </summary>
public static class StringExtensions
{
    public static bool EqualsIgnoreCase(this string a, string b)
    {
        return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>The items joined by the separator; a null list gives "null".</summary>
    public static string ListToString(this List<int> list, string separator)
    {
        return list == null ? "null" : string.Join(separator, list);
    }
}
