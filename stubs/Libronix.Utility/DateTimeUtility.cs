// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using System.Globalization;

namespace Libronix.Utility
{
	public static class DateTimeUtility
	{
		/// <summary>
		/// E.g. "2024-05-01T12:30:00Z" (the time taken as UTC unless it is local).
		/// </summary>
		public static string ToIso8601(DateTime dateTime)
		{
			return dateTime.ToUniversalTime().ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Milliseconds since 1970-01-01 UTC.
		/// </summary>
		public static long ToUnixTimestamp(this DateTime dateTime)
		{
			return new DateTimeOffset(dateTime.ToUniversalTime()).ToUnixTimeMilliseconds();
		}
	}
}
