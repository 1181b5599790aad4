// Stand-in for the system services of Android.App (stubs/Android): alarms, pending intents and the UI mode the host set; not the real library.
using System;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
	public enum AlarmType
	{
		RtcWakeup = 0,
		Rtc = 1,
		ElapsedRealtimeWakeup = 2,
		ElapsedRealtime = 3,
	}

	[Flags]
	public enum PendingIntentFlags
	{
		UpdateCurrent = 134217728,
		CancelCurrent = 268435456,
		NoCreate = 536870912,
		OneShot = 1073741824,
	}

	public sealed class PendingIntent : Java.Lang.Object
	{
		private PendingIntent(Context context, Intent intent)
		{
			Context = context;
			Intent = intent;
		}

		internal Context Context { get; }

		internal Intent Intent { get; }

		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, [GeneratedEnum] PendingIntentFlags flags) => new PendingIntent(context, intent);
	}

	/// <summary>Starts a pending activity intent when its time comes (if the process still runs).</summary>
	public class AlarmManager : Java.Lang.Object
	{
		internal AlarmManager()
		{
		}

		public virtual void Set([GeneratedEnum] AlarmType type, long triggerAtMillis, PendingIntent operation)
		{
			var delay = Math.Max(0, triggerAtMillis - Java.Lang.JavaSystem.CurrentTimeMillis());
			DeviceHost.AlarmSet = true;
			MainLoop.Instance.Post(() => operation.Context.StartActivity(operation.Intent), delay);
		}
	}

	public class UiModeManager : Java.Lang.Object
	{
		internal UiModeManager()
		{
		}

		public virtual UiMode CurrentModeType => DeviceHost.UiMode;
	}
}
