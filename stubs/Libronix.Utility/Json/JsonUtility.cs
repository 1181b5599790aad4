// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Libronix.Utility.Json
{
	/// <summary>
	/// JSON over Newtonsoft.Json. Output is compact and leaves null values out.
	/// </summary>
	public static class JsonUtility
	{
		public static string ToJson(this object value)
		{
			return ToJson(value, null);
		}

		internal static string ToJson(object value, JsonOutputSettings settings)
		{
			return JsonConvert.SerializeObject(value, CreateSerializerSettings(settings));
		}

		public static JToken ToJToken(object value)
		{
			return value == null ? JValue.CreateNull() : JToken.FromObject(value, JsonSerializer.Create(CreateSerializerSettings((JsonOutputSettings) null)));
		}

		public static T FromJson<T>(this string json)
		{
			return FromJson<T>(json, null);
		}

		public static T FromJson<T>(this string json, JsonInputSettings settings)
		{
			return (T) FromJson(json, typeof(T), settings);
		}

		internal static object FromJson(string json, System.Type type, JsonInputSettings settings)
		{
			return JsonConvert.DeserializeObject(json, type, CreateSerializerSettings(settings));
		}

		static JsonSerializerSettings CreateSerializerSettings(JsonOutputSettings settings)
		{
			return new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
		}

		static JsonSerializerSettings CreateSerializerSettings(JsonInputSettings settings)
		{
			// Without settings Newtonsoft's own default (extra properties ignored) applies.
			return new JsonSerializerSettings
			{
				MissingMemberHandling = settings == null || settings.IgnoresExtraProperties ? MissingMemberHandling.Ignore : MissingMemberHandling.Error,
			};
		}
	}
}
