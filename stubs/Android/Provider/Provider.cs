// Stand-in for Android.Provider of Mono.Android (stubs/Android): the device's secure settings; not the real library.
using Android.Content;
using Android.Runtime;

namespace Android.Provider
{
	public class NameValueTable : Java.Lang.Object
	{
	}

	public sealed class Settings : Java.Lang.Object
	{
		public sealed class Secure : NameValueTable
		{
			public const string AndroidId = "android_id";

			/// <summary>The device's id (DeviceHost.AndroidId); other names have no value.</summary>
			public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? DeviceHost.AndroidId : null;
		}
	}
}
