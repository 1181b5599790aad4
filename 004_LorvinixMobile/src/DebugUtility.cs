/*
 * Formats a dictionary as "key=value" items joined by ", ", e.g. "a=1, b=2"; a null dictionary is
 * treated as empty.
 */
using Libronix.Utility;
using System.Collections.Generic;
using System.Linq;

namespace Lorvinix.Mobile
{
	public static class DebugUtility
	{
		public static string ToDebugString(this IDictionary<string, string> dictionary)
		{
			return StringUtility.Join(dictionary.EmptyIfNull().Select(x => StringUtility.FormatInvariant("{0}={1}", x.Key, x.Value)), ", ");
		}
	}
}
