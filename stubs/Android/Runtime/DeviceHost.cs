// Stand-in for the Android device itself (stubs/Android): the host program's side of the stand-in device; not part of the real library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Net;
using Android.OS;
using Android.Views;

namespace Android.Runtime
{
	/// <summary>
	/// The device's side of the stand-in: what the host program (example/, tests) sets and does in place of the phone or
	/// TV and the person holding it. Set the data folder and the mode first, then Launch an activity; the app then runs
	/// on the device's main thread (RunOnMainThread, WaitIdle). The screen is read with PrintScreen and driven with
	/// Click, SetText, Key and Select (DeviceHost.Screen.cs); SetNetwork switches the network off and on.
	/// </summary>
	public static partial class DeviceHost
	{
		private static readonly object s_lock = new object();
		private static Application s_application;
		private static readonly Dictionary<string, Java.Lang.Object> s_services = new Dictionary<string, Java.Lang.Object>();

		/// <summary>The app's data folder (shared_prefs, and the app's own files). HOME points at it, so the
		/// "Personal" folder of .NET (HOME/Documents) is inside it.</summary>
		public static string DataFolder { get; private set; } = Path.Combine(Path.GetTempPath(), "android-standin");

		public static string PackageName { get; set; } = "app.standin";

		public static string VersionName { get; set; } = "1.0";

		public static int VersionCode { get; set; } = 1;

		/// <summary>The store that installed the app (PackageManager.GetInstallerPackageName); null for a side-loaded app.</summary>
		public static string InstallerPackageName { get; set; }

		/// <summary>Settings.Secure.AndroidId of the device.</summary>
		public static string AndroidId { get; set; } = "5a7e1d0c2b3f4a69";

		/// <summary>How long every video lasts (VideoView).</summary>
		public static int VideoDurationMillis { get; set; } = 10 * 60 * 1000;

		public static UiMode UiMode { get; private set; } = UiMode.TypeNormal;

		/// <summary>System features (PackageManager.HasSystemFeature).</summary>
		public static ISet<string> Features { get; } = new HashSet<string>();

		public static bool NetworkConnected { get; private set; } = true;

		public static ConnectivityType NetworkType { get; private set; } = ConnectivityType.Wifi;

		/// <summary>The last exception thrown on the main thread (on a device it would have ended the app).</summary>
		public static System.Exception LastError => MainLoop.Instance.LastException;

		public static void SetDataFolder(string folder)
		{
			DataFolder = Path.GetFullPath(folder);
			Directory.CreateDirectory(Path.Combine(DataFolder, "Documents"));
			System.Environment.SetEnvironmentVariable("HOME", DataFolder);
		}

		/// <summary>A TV (UI mode television, the Leanback feature) or a phone.</summary>
		public static void SetTelevision(bool tv)
		{
			UiMode = tv ? UiMode.TypeTelevision : UiMode.TypeNormal;
			ResourcesInstance.Configuration.UiMode = UiMode;
			if (tv)
				Features.Add(PackageManager.FeatureLeanback);
			else
				Features.Remove(PackageManager.FeatureLeanback);
		}

		/// <summary>The activity a launcher starts: with tv, the one whose IntentFilter has the LEANBACK_LAUNCHER
		/// category; else the one marked [Activity(MainLauncher = true)].</summary>
		public static Type FindLauncherActivity(Assembly assembly, bool tv)
		{
			return assembly.GetTypes().FirstOrDefault(type => tv
				? type.GetCustomAttributes<IntentFilterAttribute>().Any(x => x.Categories != null && x.Categories.Contains(Intent.CategoryLeanbackLauncher))
				: type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
		}

		/// <summary>Starts the app's activity as the launcher does (a new task).</summary>
		public static void Launch(Type activityType)
		{
			LauncherActivity = activityType;
			var intent = new Intent(ApplicationInstance, activityType).SetAction(Intent.ActionMain).AddCategory(UiMode == UiMode.TypeTelevision ? Intent.CategoryLeanbackLauncher : Intent.CategoryLauncher);
			ApplicationInstance.StartActivity(intent.SetFlags(ActivityFlags.NewTask));
		}

		/// <summary>Runs the action on the main thread and waits for it (its exception is thrown here).</summary>
		public static void RunOnMainThread(Action action) => MainLoop.Instance.RunAndWait(action);

		public static T RunOnMainThread<T>(Func<T> function)
		{
			var result = default(T);
			MainLoop.Instance.RunAndWait(() => result = function());
			return result;
		}

		/// <summary>Waits until the main thread has had nothing to do for settleMillis and its async void methods (a
		/// click waiting for a web request) have finished (waited for at most 5 seconds); false on timeout.</summary>
		public static bool WaitIdle(int settleMillis = 300, int timeoutMillis = 30000) => MainLoop.Instance.WaitIdle(settleMillis, timeoutMillis);

		/// <summary>Switches the network off or on; registered receivers get the connectivity broadcast.</summary>
		public static void SetNetwork(bool connected, ConnectivityType type = ConnectivityType.Wifi)
		{
			NetworkConnected = connected;
			NetworkType = type;
			Broadcast(new Intent(ConnectivityManager.ConnectivityAction));
		}

		/// <summary>The activities of the app, bottom to top.</summary>
		public static IReadOnlyList<Activity> Activities => ActivityStack.Activities;

		public static Activity CurrentActivity => ActivityStack.Top;

		internal static Type LauncherActivity { get; private set; }

		internal static Application ApplicationInstance
		{
			get
			{
				lock (s_lock)
					return s_application ?? (s_application = new Application());
			}
		}

		internal static Resources ResourcesInstance { get; } = new Resources();

		internal static PackageManager PackageManagerInstance { get; } = new DevicePackageManager();

		internal static ContentResolver ContentResolverInstance { get; } = new DeviceContentResolver();

		internal static List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> Receivers { get; } = new List<(BroadcastReceiver, IntentFilter, Context)>();

		internal static Java.Lang.Object GetSystemService(string name)
		{
			lock (s_services)
			{
				if (!s_services.TryGetValue(name, out var service))
				{
					service = CreateService(name);
					if (service != null)
						s_services[name] = service;
				}
				return service;
			}
		}

		private static Java.Lang.Object CreateService(string name)
		{
			switch (name)
			{
				case Context.AlarmService:
					return new AlarmManager();
				case Context.ConnectivityService:
					return new ConnectivityManager();
				case Context.InputMethodService:
					return new Android.Views.InputMethods.InputMethodManager();
				case Context.LocationService:
					return new Android.Locations.LocationManager();
				case Context.UiModeService:
					return new UiModeManager();
				case Context.WindowService:
					return new DeviceWindowManager();
				default:
					return null;
			}
		}

		/// <summary>Delivers the intent to each receiver registered for its action, on the main thread.</summary>
		internal static void Broadcast(Intent intent)
		{
			List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> receivers;
			lock (Receivers)
				receivers = Receivers.Where(x => x.Filter.HasAction(intent.Action)).ToList();
			foreach (var (receiver, _, context) in receivers)
				MainLoop.Instance.Post(() => receiver.OnReceive(context, intent));
		}
	}
}
