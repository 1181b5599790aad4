/*
 * Launcher splash activity that attaches Raygun crash reporting, when no client exists yet, before
 * MvvmCross setup starts in base.OnCreate; NoHistory keeps it out of the back stack.
 */
using Android.App;
using Libronix.Utility.Logging;
using MvvmCross.Platforms.Android.Views;
using Mindscape.Raygun4Net;
using Lorvinix.Mobile;

namespace Torbevex.TVApp.Android.Views
{
	[Activity(Theme = "@style/Theme.Splash",
		Label = "@string/app_name", Icon = "@drawable/icon",
		MainLauncher = true,
		NoHistory = true)]
	public class SplashActivity : MvxSplashScreenActivity
	{
		static Logger Log = LogManager.GetLogger("SplashActivity");

		protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
		{
			if (RaygunClient.Current == null)
			{
				Log.Debug("Attaching Raygun");
				RaygunClient.Attach(MainActivity.RaygunKey);
			}

			base.OnCreate(savedInstanceState);
		}
	}
}
