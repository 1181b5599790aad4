/*
 * Starts the app from the TV leanback launcher and attaches Raygun crash reporting before the
 * MvvmCross splash screen's own start-up runs. NoHistory keeps this activity off the back stack
 * once it has handed over.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Platforms.Android.Core;
using Libronix.Utility.Logging;
using Mindscape.Raygun4Net;
using MvvmCross.Platforms.Android.Views;

namespace Torbevex.TVApp.Android.LeanbackViews
{
	[Activity(Label = "@string/app_name", Icon = "@drawable/icon", Theme = "@style/Theme.Leanback", NoHistory = true)]
	[IntentFilter(new string[] { "android.intent.action.MAIN" }, Categories = new string[] { "android.intent.category.LEANBACK_LAUNCHER" })]
	public class SplashActivity : MvxSplashScreenActivity
	{
		static Logger Log = LogManager.GetLogger("SplashActivity");

		public SplashActivity()
			: base(0)
		{
		}
			
		protected override void OnCreate(Bundle savedInstanceState)
		{
			// A client attached earlier in the process is reused, so Raygun is attached at most
			// once however often this activity is created.
			if (RaygunClient.Current==null)
			{
				Log.Debug("Attaching Raygun");
				RaygunClient.Attach(MainActivity.RaygunKey);
			}
			// Raygun is attached before the base OnCreate, so it is in place while the splash
			// start-up runs.
			base.OnCreate(savedInstanceState);
		}
	}
}
