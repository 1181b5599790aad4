// Stand-in for the Android resource table (stubs/Android): reads the project's Resource classes and embedded resource files; not the real library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Content.Res
{
	/// <summary>
	/// The app's resources, found the way the build packs them here: each assembly has a class named Resource with
	/// nested classes (Layout, Id, String, ...) of int fields (id by name), and embeds its Resources/ files (manifest
	/// names ending in ".Resources.layout.Name.xml", ".Resources.values.File.xml", ...).
	/// </summary>
	internal static class ResourceIndex
	{
		private static readonly object s_lock = new object();
		private static int s_assemblyCount;
		private static Dictionary<string, Dictionary<string, int>> s_ids;
		private static Dictionary<string, Dictionary<int, string>> s_names;
		private static Dictionary<string, Dictionary<string, object>> s_values;
		private static Dictionary<string, (Assembly Assembly, string Name)> s_files;
		private static int s_nextId = 0x7e000000;

		private static readonly Dictionary<string, string> s_kindNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			["Dimension"] = "dimen",
			["Animation"] = "anim",
			["Boolean"] = "bool",
			["Attribute"] = "attr",
		};

		/// <summary>The id of a named resource of a kind ("id", "layout", "string", ...); 0 if there is none.</summary>
		public static int GetId(string kind, string name)
		{
			var ids = Load().Item1;
			if (!ids.TryGetValue(kind, out var byName))
				return 0;
			if (byName.TryGetValue(name, out var id))
				return id;
			// Android resource names are case-sensitive. This falls back to a case-insensitive
			// match, so "Title" finds an id registered as "title".
			var key = byName.Keys.FirstOrDefault(x => string.Equals(x, name, StringComparison.OrdinalIgnoreCase));
			return key == null ? 0 : byName[key];
		}

		/// <summary>The id for "@+id/name": the one in a Resource.Id class, else a new one kept for the name.</summary>
		public static int GetOrAddId(string name)
		{
			var id = GetId("id", name);
			if (id != 0)
				return id;
			// Android gives "@+id" names their ids at build time. Here an unknown name gets the
			// next id counting up from 0x7e000000 at run time, and Load keeps these ids across
			// reloads.
			lock (s_lock)
			{
				id = s_nextId++;
				Add("id", name, id);
				return id;
			}
		}

		public static string GetName(string kind, int id)
		{
			var names = Load().Item2;
			return names.TryGetValue(kind, out var byId) && byId.TryGetValue(id, out var name) ? name : null;
		}

		/// <summary>A value of a values file ("string", "color", "dimen", "integer", "bool", "array"), references resolved.</summary>
		public static object GetValue(string kind, string name)
		{
			var values = Load().Item3;
			if (!values.TryGetValue(kind, out var byName) || !byName.TryGetValue(name, out var value))
				return null;
			return value is string text ? Resolve(text) : value;
		}

		/// <summary>"@kind/name" resolved to its value (strings, colours, dimensions...); other text as it is.</summary>
		public static string Resolve(string text)
		{
			for (var depth = 0; depth < 8 && text != null && text.StartsWith("@", StringComparison.Ordinal) && text.Contains('/'); depth++)
			{
				var slash = text.IndexOf('/');
				var kind = text.Substring(1, slash - 1).TrimStart('+');
				if (kind.StartsWith("android:", StringComparison.Ordinal))
					return text;
				var values = Load().Item3;
				if (!values.TryGetValue(kind, out var byName) || !byName.TryGetValue(text.Substring(slash + 1), out var value) || !(value is string next))
					return text;
				text = next;
			}
			return text;
		}

		/// <summary>Opens the embedded resource file folder/name (.xml or .axml), or null.</summary>
		public static XDocument OpenXml(string folder, string name)
		{
			var files = Load().Item4;
			foreach (var extension in new[] { ".xml", ".axml" })
			{
				if (files.TryGetValue(".resources." + folder.ToLowerInvariant() + "." + name.ToLowerInvariant() + extension, out var file))
				{
					using (var stream = file.Assembly.GetManifestResourceStream(file.Name))
						return XDocument.Load(stream);
				}
			}
			return null;
		}

		public static float ParseDimension(string text)
		{
			text = Resolve(text).Trim();
			// The device is taken as 160 dpi at density 1, whatever DisplayMetrics holds. So
			// "16dp" and "16sp" both give 16 and "1in" gives 160, where Android scales dp by the
			// density and sp by the font scale.
			var units = new[] { ("dip", 1f), ("dp", 1f), ("sp", 1f), ("px", 1f), ("pt", 160f / 72f), ("in", 160f), ("mm", 160f / 25.4f) };
			foreach (var (suffix, factor) in units)
			{
				if (text.EndsWith(suffix, StringComparison.Ordinal))
					return float.Parse(text.Substring(0, text.Length - suffix.Length), CultureInfo.InvariantCulture) * factor;
			}
			return float.Parse(text, CultureInfo.InvariantCulture);
		}

		/// <summary>"#RGB", "#ARGB", "#RRGGBB" or "#AARRGGBB" (or a reference to one) as an ARGB int.</summary>
		public static int ParseColor(string text)
		{
			text = Resolve(text).Trim();
			if (text == "@android:color/white")
				return unchecked((int)0xffffffff);
			if (text == "@android:color/black")
				return unchecked((int)0xff000000);
			if (text == "@android:color/transparent")
				return 0;
			var hex = text.TrimStart('#');
			if (hex.Length == 3 || hex.Length == 4)
				hex = string.Concat(hex.Select(x => new string(x, 2)));
			var value = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			if (hex.Length == 6)
				value |= 0xff000000;
			return unchecked((int)value);
		}

		private static (Dictionary<string, Dictionary<string, int>>, Dictionary<string, Dictionary<int, string>>, Dictionary<string, Dictionary<string, object>>, Dictionary<string, (Assembly Assembly, string Name)>) Load()
		{
			lock (s_lock)
			{
				var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(x => !x.IsDynamic && !IsFramework(x)).ToArray();
				if (s_ids == null || assemblies.Length != s_assemblyCount)
				{
					var added = s_ids?["id"].Where(x => x.Value >= 0x7e000000 && x.Value < s_nextId).ToList();
					s_ids = new Dictionary<string, Dictionary<string, int>>();
					s_names = new Dictionary<string, Dictionary<int, string>>();
					s_values = new Dictionary<string, Dictionary<string, object>>();
					s_files = new Dictionary<string, (Assembly Assembly, string Name)>();
					s_ids["id"] = new Dictionary<string, int>();
					s_assemblyCount = assemblies.Length;
					foreach (var assembly in assemblies)
						LoadAssembly(assembly);
					foreach (var pair in added ?? new List<KeyValuePair<string, int>>())
						Add("id", pair.Key, pair.Value);
				}
				return (s_ids, s_names, s_values, s_files);
			}
		}

		private static bool IsFramework(Assembly assembly)
		{
			var name = assembly.GetName().Name;
			return name.StartsWith("System", StringComparison.Ordinal) || name.StartsWith("Microsoft", StringComparison.Ordinal) || name == "netstandard" || name == "mscorlib";
		}

		private static void LoadAssembly(Assembly assembly)
		{
			Type[] types;
			try
			{
				types = assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException ex)
			{
				types = ex.Types.Where(x => x != null).ToArray();
			}

			// The app's own Resource classes first (the framework's Android.Resource only fills what they leave).
			foreach (var resource in types.Where(x => x.Name == "Resource" && !x.IsNested).OrderBy(x => x.Namespace == "Android" ? 1 : 0))
			{
				foreach (var nested in resource.GetNestedTypes())
				{
					var kind = s_kindNames.TryGetValue(nested.Name, out var mapped) ? mapped : nested.Name.ToLowerInvariant();
					foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(x => x.FieldType == typeof(int)))
						Add(kind, field.Name, (int)field.GetValue(null));
				}
			}

			foreach (var manifestName in assembly.GetManifestResourceNames())
			{
				var lower = manifestName.ToLowerInvariant();
				var index = lower.IndexOf(".resources.", StringComparison.Ordinal);
				if (index < 0 || !(lower.EndsWith(".xml", StringComparison.Ordinal) || lower.EndsWith(".axml", StringComparison.Ordinal)))
					continue;
				var key = lower.Substring(index);
				if (key.StartsWith(".resources.values.", StringComparison.Ordinal))
				{
					using (var stream = assembly.GetManifestResourceStream(manifestName))
						LoadValues(XDocument.Load(stream));
				}
				else if (!s_files.ContainsKey(key))
				{
					s_files[key] = (assembly, manifestName);
				}
			}
		}

		private static void Add(string kind, string name, int id)
		{
			if (!s_ids.TryGetValue(kind, out var byName))
				s_ids[kind] = byName = new Dictionary<string, int>();
			if (!s_names.TryGetValue(kind, out var byId))
				s_names[kind] = byId = new Dictionary<int, string>();
			if (!byName.ContainsKey(name))
				byName[name] = id;
			if (!byId.ContainsKey(id))
				byId[id] = name;
		}

		private static void LoadValues(XDocument document)
		{
			foreach (var element in document.Root.Elements())
			{
				var name = (string)element.Attribute("name");
				if (name == null)
					continue;
				var kind = element.Name.LocalName;
				if (kind == "item")
					kind = (string)element.Attribute("type") ?? "string";
				object value;
				if (kind.EndsWith("array", StringComparison.Ordinal))
				{
					kind = "array";
					value = element.Elements("item").Select(x => Unescape(x.Value)).ToList();
				}
				else
				{
					value = kind == "string" ? Unescape(element.Value) : element.Value.Trim();
				}
				if (!s_values.TryGetValue(kind, out var byName))
					s_values[kind] = byName = new Dictionary<string, object>();
				// No configuration qualifier is weighed, so the first value loaded for a name
				// wins, where Android picks the best match for the device.
				if (!byName.ContainsKey(name))
					byName[name] = value;
			}
		}

		private static string Unescape(string text)
		{
			text = text.Trim();
			if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
				text = text.Substring(1, text.Length - 2);
			return text.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\@", "@").Replace("\\?", "?");
		}
	}
}
