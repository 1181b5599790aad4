// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Libronix.Utility.Platform
{
	/// <summary>
	/// Knows the assemblies that hold configuration: an embedded resource whose name ends with
	/// "Configuration.json", a flat JSON object of string values. The first registered assembly with a key wins.
	/// </summary>
	public static class ConfigurationLocator
	{
		public static void RegisterConfigurationAssembly(AssemblyName assemblyName)
		{
			var assembly = Assembly.Load(assemblyName);
			var values = new Dictionary<string, string>();
			foreach (var resourceName in assembly.GetManifestResourceNames().Where(x => x.EndsWith("Configuration.json", StringComparison.Ordinal)))
			{
				using (var reader = new StreamReader(assembly.GetManifestResourceStream(resourceName)))
				{
					foreach (var property in JObject.Parse(reader.ReadToEnd()).Properties())
						values[property.Name] = (string) property.Value;
				}
			}
			lock (s_configurations)
				s_configurations.Add(values);
		}

		internal static string GetValue(string key)
		{
			lock (s_configurations)
				return s_configurations.Select(x => x.TryGetValue(key, out var value) ? value : null).FirstOrDefault(x => x != null);
		}

		static readonly List<Dictionary<string, string>> s_configurations = new List<Dictionary<string, string>>();
	}
}
