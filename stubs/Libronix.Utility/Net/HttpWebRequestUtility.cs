// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using System.Runtime.InteropServices;

namespace Libronix.Utility.Net
{
	public static class HttpWebRequestUtility
	{
		/// <summary>
		/// E.g. "AppName/1.2.3.4 (Linux 6.1; .NET 10.0.0)", the version being that of the type's assembly.
		/// </summary>
		public static string CreateUserAgent(string applicationName, Type type)
		{
			var version = type.Assembly.GetName().Version;
			return "{0}/{1} ({2}; {3})".FormatInvariant(applicationName, version, RuntimeInformation.OSDescription.Trim(), RuntimeInformation.FrameworkDescription);
		}
	}
}
