namespace Lorvinix.Mobile.Android.Utility.DateTime
{
	/// <summary>
	/// Utility class for exact values of time conversions
	/// </summary>
	public static class TimeUtility
	{
		#region Private Member Variables

		private const long c_secondsPerMinute = 60;
		private const long c_minutesPerHour = 60;

		#endregion Private Member Variables

		#region Upconverting

		/// <summary>
		/// Converts the specified nanoseconds to milliseconds.
		/// Note:  there are 1000000 nanoseconds in 1 millisecond
		/// </summary>
		public static long NanosecondsToMilliseconds(long nanoseconds)
		{
			// Integer division truncates toward zero, so 1,999,999 ns gives 1 ms.
			return (nanoseconds / 1000000);
		}

		/// <summary>
		/// Convert the specified seconds to milliseconds
		/// </summary>
		/// <param name="seconds">Seconds to be converted</param>
		/// <returns>The number of milliseconds</returns>
		public static long SecondsToMilliseconds(long seconds)
		{
			// The multiplication is unchecked, so very large inputs wrap around instead of
			// throwing.
			return seconds * 1000;
		}

		/// <summary>
		/// Converts the specified minutes to milliseconds.
		/// </summary>
		/// <param name="minutes">Minutes to be converted</param>
		/// <returns>The number of milliseconds</returns>
		public static long MinutesToMilliseconds(long minutes)
		{
			return SecondsToMilliseconds(minutes * c_secondsPerMinute);
		}

		/// <summary>
		/// Converts the specified hours to milliseconds.
		/// </summary>
		/// <param name="hours">Hours to be converted</param>
		/// <returns>The number of milliseconds</returns>
		public static long HoursToMilliseconds(long hours)
		{
			return MinutesToMilliseconds(hours * c_minutesPerHour);
		}

		/// <summary>
		/// Convert the specified hours to seconds
		/// </summary>
		/// <param name="hours">Hours to be converted</param>
		/// <returns>The number of seconds</returns>
		public static long HoursToSeconds(long hours)
		{
			return (hours * c_minutesPerHour * c_secondsPerMinute);
		}

		/// <summary>
		/// Converts the specified days to milliseconds.
		/// </summary>
		/// <param name="days">Days to be converted</param>
		/// <returns>The number of milliseconds</returns>
		public static long DaysToMilliseconds(long days)
		{
			// For example, 1 day gives 24 h, then 1,440 min, then 86,400 s, then 86,400,000 ms.
			return HoursToMilliseconds(days * 24);
		}

		#endregion

		#region Downconverting
		/// <summary>
		/// Converts the specified milliseconds to seconds.
		/// Precision is not guarenteed, since this is a floating point value.
		/// </summary>
		public static double MillisecondsToSeconds(long milliseconds)
		{
			// The 1000.0 literal forces floating division, so 1,500 ms gives 1.5, not 1.
			return milliseconds / 1000.0;
		}

		/// <summary>
		/// Converts the specified milliseconds to minutes.
		/// Precision is not guarenteed, since this is a floating point value.
		/// </summary>
		public static double MillisecondsToMinutes(long milliseconds)
		{
			return MillisecondsToSeconds(milliseconds) / c_secondsPerMinute;
		}

		/// <summary>
		/// Convert the specified milliseconds to hours
		/// Precision is not guaranteed, since this is a floating point value
		/// </summary>
		public static double MillisecondsToHours(long milliseconds)
		{
			return MillisecondsToMinutes(milliseconds) / c_minutesPerHour;
		}

		/// <summary>
		/// Converts the specified milliseconds to days.
		/// Precision is not guarenteed, since this is a floating point value.
		/// </summary>
		public static double MillisecondsToDays(long milliseconds)
		{
			// For example, 86,400,000 ms gives 1.0 day.
			return MillisecondsToHours(milliseconds) / 24;
		}
		#endregion

	}
}
