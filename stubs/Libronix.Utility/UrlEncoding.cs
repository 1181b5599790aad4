// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;

namespace Libronix.Utility
{
	public static class UrlEncoding
	{
		/// <summary>
		/// Percent-encodes a value for a URI (RFC 3986: all but letters, digits and "-._~").
		/// </summary>
		public static string Encode(string value)
		{
			return Uri.EscapeDataString(value ?? "");
		}
	}
}
