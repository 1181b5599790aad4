// Stand-in of the Volley library (stubs/Volley): the types the binding only passes along; not the real library.
namespace Com.Android.Volley
{
	public class VolleyError : Java.Lang.Exception
	{
	}

	public class NetworkResponse : Java.Lang.Object
	{
	}

	/// <summary>Made by Volley.NewRequestQueue on a device; nothing in the app adds requests to it.</summary>
	public class RequestQueue : Java.Lang.Object
	{
	}

	/// <summary>An entry of the response cache (Java Cache.Entry).</summary>
	public class CacheEntry : Java.Lang.Object
	{
	}
}

namespace Com.Android.Volley.Toolbox
{
	public class ByteArrayPool : Java.Lang.Object
	{
	}
}
