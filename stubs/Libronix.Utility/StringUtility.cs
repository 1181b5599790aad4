// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System.Collections.Generic;
using System.Globalization;

namespace Libronix.Utility
{
	public static class StringUtility
	{
		public static string Join(this IEnumerable<string> values, string separator)
		{
			return string.Join(separator, values);
		}

		public static int Compare(string a, string b, bool ignoreCase, CultureInfo culture)
		{
			return string.Compare(a, b, ignoreCase, culture);
		}

		public static string FormatInvariant(this string format, params object[] args)
		{
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}

		public static bool IsNullOrEmpty(this string value)
		{
			return string.IsNullOrEmpty(value);
		}

		public static bool IsNullOrWhiteSpace(this string value)
		{
			return string.IsNullOrWhiteSpace(value);
		}

		public static bool StartsWithOrdinal(this string value, string prefix)
		{
			return value.StartsWith(prefix, System.StringComparison.Ordinal);
		}
	}
}
