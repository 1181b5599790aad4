// Stand-in for Org.Json and Org.Apache.Http of Mono.Android (stubs/Android): a JSON object over System.Text.Json, and the HTTP response type bindings name; not the real library.
using System.Text.Json.Nodes;
using Android.Runtime;

namespace Org.Json
{
	public class JSONObject : Java.Lang.Object
	{
		private readonly JsonObject m_json;

		public JSONObject()
		{
			m_json = new JsonObject();
		}

		public JSONObject(string json)
		{
			m_json = JsonNode.Parse(json).AsObject();
		}

		public override string ToString() => m_json.ToJsonString();
	}
}

namespace Org.Apache.Http
{
	public interface IHttpResponse : IJavaObject
	{
	}
}
