/*
 * Formats a Bundle's entries as "key=value" pairs joined by ", " for logging. A null bundle yields
 * no entries.
 */
using System.Linq;
using Android.OS;
using Libronix.Utility;
using Libronix.Utility.IfNotNull;

namespace Lorvinix.Mobile.Android
{
	public static class DebugUtility
	{
		public static string ToDebugString(this Bundle bundle)
		{
			return bundle.IfNotNull(e => e.KeySet()).EmptyIfNull()
				.Select(x => "{0}={1}".FormatInvariant(x, bundle.Get(x)))
				.Join(", ");
		}
	}
}
