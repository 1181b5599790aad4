// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System.Globalization;

namespace Libronix.Utility.Invariant
{
	public static class InvariantConvert
	{
		public static string ToInvariantString(this int value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}
	}
}
