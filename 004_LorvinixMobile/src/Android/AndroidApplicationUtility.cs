/*
 * Restarts the app. It schedules the package's own launch intent one second ahead (RTC alarm,
 * current time + 1000 ms) and then ends the process with exit code 0.
 */
using Android.App;
using Android.Content;
using Java.Lang;

namespace Lorvinix.Mobile.Android
{
	public static class AndroidApplicationUtility
	{
		public static void RebootApp()
		{
			var ctx = global::Android.App.Application.Context;
			var startIntent = ctx.PackageManager.GetLaunchIntentForPackage(ctx.ApplicationContext.PackageName);
			// CancelCurrent drops any pending intent left over from an earlier restart, so the
			// alarm fires this new one.
			var restartIntent = PendingIntent.GetActivity(ctx, 0, startIntent, PendingIntentFlags.CancelCurrent);
			var mgr = (AlarmManager)ctx.GetSystemService(Context.AlarmService);
			mgr.Set(AlarmType.Rtc, JavaSystem.CurrentTimeMillis() + 1000, restartIntent);
			JavaSystem.Exit(0);
		}
	}
}
