// Stand-in for Android.Views.InputMethods of Mono.Android (stubs/Android): there is no soft keyboard; not the real library.
using System;
using Android.OS;
using Android.Runtime;

namespace Android.Views.InputMethods
{
	[Flags]
	public enum HideSoftInputFlags
	{
		None = 0,
		ImplicitOnly = 1,
		NotAlways = 2,
	}

	[Flags]
	public enum ImeAction
	{
		ImeNull = 0,
		Unspecified = 0,
		None = 1,
		Go = 2,
		Search = 3,
		Send = 4,
		Next = 5,
		Done = 6,
	}

	public sealed class InputMethodManager : Java.Lang.Object
	{
		internal InputMethodManager()
		{
		}

		public bool HideSoftInputFromWindow(IBinder windowToken, [GeneratedEnum] HideSoftInputFlags flags) => windowToken != null;
	}
}
