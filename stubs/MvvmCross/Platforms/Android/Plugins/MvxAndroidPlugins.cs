// Stand-in of MvvmCross (stubs/MvvmCross): the Android parts of the WebBrowser and Visibility plugins; not the real library.
using System;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Views;
using MvvmCross.Converters;
using MvvmCross.Logging;

namespace MvvmCross.Plugin.WebBrowser
{
	/// <summary>Opens the page with an ACTION_VIEW intent (the device shows or records it).</summary>
	public class MvxAndroidWebBrowserTask : IMvxWebBrowserTask
	{
		public void ShowWebPage(string url)
		{
			MvxFrameworkLog.Instance.Info("ShowWebPage " + url);
			var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(url));
			intent.AddFlags(ActivityFlags.NewTask);
			Application.Context.StartActivity(intent);
		}
	}
}

namespace MvvmCross.Plugin.Visibility
{
	/// <summary>Visible for true (or any non-null, non-false value), Gone otherwise.</summary>
	public class MvxVisibilityValueConverter : MvxValueConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return IsVisible(value) ? ViewStates.Visible : ViewStates.Gone;
		}

		private static bool IsVisible(object value)
		{
			return value is bool flag ? flag : value != null;
		}
	}
}
