using System;

/// <summary>Time helpers.</summary>
public static class DateTimeExtensions
{
	/// <summary>True for a time at or before the Unix epoch (1.1.1970), i.e. one never set.</summary>
	public static bool IsUnixZeroOrLess(this DateTime time)
	{
		return time.Ticks <= DateTime.UnixEpoch.Ticks;
	}
}
