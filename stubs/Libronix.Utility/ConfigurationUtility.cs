// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using Libronix.Utility.Platform;

namespace Libronix.Utility
{
	/// <summary>
	/// Values of the configuration of the assemblies registered with ConfigurationLocator.
	/// </summary>
	public static class ConfigurationUtility
	{
		/// <summary>
		/// The value of the key, or null if no registered configuration has it.
		/// </summary>
		public static string GetString(string key)
		{
			return ConfigurationLocator.GetValue(key);
		}

		/// <summary>
		/// The value of the key as an absolute URI; a bare host such as "x.example" means https://x.example/.
		/// Null if no registered configuration has the key.
		/// </summary>
		public static Uri GetUri(string key)
		{
			var value = GetString(key);
			if (value == null)
				return null;
			return new Uri(value.Contains("://") ? value : "https://" + value, UriKind.Absolute);
		}
	}
}
