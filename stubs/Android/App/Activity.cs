// Stand-in for Android.App.Activity and Application of Mono.Android (stubs/Android): activities are created by StartActivity and run their lifecycle on the main loop; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Media.Session;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
	/// <summary>
	/// Activities come and go on one app-wide stack, and their lifecycle steps run one after
	/// another on a single main loop rather than in Android's tasks and processes. An activity is
	/// built only with its parameterless constructor. It lives until it is finished or cleared, and
	/// it is never killed and recreated by the system.
	/// </summary>
	public enum Result
	{
		Canceled = 0,
		FirstUser = 1,
		Ok = -1,
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public ConfigChanges ConfigurationChanges { get; set; }

		public string Icon { get; set; }

		public string Label { get; set; }

		public bool MainLauncher { get; set; }

		public string Name { get; set; }

		public bool NoHistory { get; set; }

		public ScreenOrientation ScreenOrientation { get; set; }

		public string Theme { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions)
		{
			Actions = actions;
		}

		public string[] Actions { get; }

		public string[] Categories { get; set; }

		public string DataScheme { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
		public string Name { get; set; }
	}

	/// <summary>The app object: the application context, and the main thread's synchronization context.</summary>
	public class Application : ContextWrapper
	{
		private readonly List<IActivityLifecycleCallbacks> m_callbacks = new List<IActivityLifecycleCallbacks>();

		public Application()
		{
		}

		protected Application(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public static Context Context => DeviceHost.ApplicationInstance;

		public static SynchronizationContext SynchronizationContext => MainLoop.Instance.Context;

		public virtual void OnCreate()
		{
		}

		public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => m_callbacks.Add(callback);

		public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => m_callbacks.Remove(callback);

		internal void Notify(Action<IActivityLifecycleCallbacks> call)
		{
			foreach (var callback in m_callbacks.ToList())
				call(callback);
		}

		public interface IActivityLifecycleCallbacks : IJavaObject
		{
			void OnActivityCreated(Activity activity, Bundle savedInstanceState);

			void OnActivityStarted(Activity activity);

			void OnActivityResumed(Activity activity);

			void OnActivityPaused(Activity activity);

			void OnActivityStopped(Activity activity);

			void OnActivitySaveInstanceState(Activity activity, Bundle outState);

			void OnActivityDestroyed(Activity activity);
		}
	}

	internal enum ActivityState
	{
		Initial,
		Created,
		Started,
		Resumed,
		Paused,
		Stopped,
		Destroyed,
	}

	/// <summary>
	/// A screen of the app. Its lifecycle methods are run on the main loop by ActivityStack: OnCreate, OnStart,
	/// OnResume; then OnPause, OnStop when another one comes on top, and OnDestroy when it finishes.
	/// </summary>
	[Register("android/app/Activity", DoNotGenerateAcw = true)]
	public class Activity : ContextThemeWrapper
	{
		private DeviceWindow m_window;
		private FragmentManager m_fragmentManager;
		private bool m_finishing;
		private bool m_menuPending;
		private readonly Dictionary<int, (IFragmentPeer Fragment, int RequestCode)> m_fragmentRequests = new Dictionary<int, (IFragmentPeer, int)>();
		private int m_nextFragmentRequest = 0x10000;

		public Activity()
		{
		}

		protected Activity(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		internal ActivityState State { get; set; }

		internal Activity Caller { get; set; }

		internal int RequestCode { get; set; } = -1;

		internal Result ResultCode { get; private set; } = Result.Canceled;

		internal Intent ResultData { get; private set; }

		internal Menu OptionsMenu { get; private set; }

		internal bool HomeAsUp { get; set; }

		private FragmentManager FrameworkManager => m_fragmentManager ?? (m_fragmentManager = new FragmentManager(new FragmentManagerCore(this, null)));

		internal FragmentManagerCore FragmentCore => FrameworkManager.Core;

		public virtual Intent Intent { get; set; }

		public Application Application => DeviceHost.ApplicationInstance;

		public virtual Window Window => m_window ?? (m_window = new DeviceWindow(this));

		public virtual LayoutInflater LayoutInflater => LayoutInflater.From(this);

		public virtual MenuInflater MenuInflater => new MenuInflater(this);

		public virtual FragmentManager FragmentManager => FrameworkManager;

		public virtual bool IsFinishing => m_finishing;

		public virtual bool IsDestroyed => State == ActivityState.Destroyed;

		public virtual ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

		public virtual MediaController MediaController { get; set; }

		/// <summary>
		/// This always returns true and ignores the feature. Android returns whether the window
		/// supports the feature, and throws if content has already been added.
		/// </summary>
		public bool RequestWindowFeature([GeneratedEnum] WindowFeatures featureId) => true;

		public virtual void SetContentView(int layoutResID)
		{
			var content = ((DeviceWindow)Window).Content;
			content.RemoveAllViews();
			LayoutInflater.Inflate(layoutResID, content, true);
		}

		public virtual void SetContentView(View view) => Window.SetContentView(view);

		public virtual View FindViewById(int id) => Window.DecorView.FindViewById(id);

		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

		public void RunOnUiThread(Action action)
		{
			if (MainLoop.Instance.IsCurrentThread)
				action();
			else
				MainLoop.Instance.Post(action);
		}

		public void RunOnUiThread(Java.Lang.IRunnable action) => RunOnUiThread(action.Run);

		public virtual void Finish()
		{
			m_finishing = true;
			ActivityStack.Finish(this);
		}

		public virtual void StartActivityForResult(Intent intent, int requestCode) => ActivityStack.Start(this, intent, requestCode);

		public virtual void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);

		internal void StartActivityFromFragment(IFragmentPeer fragment, Intent intent, int requestCode)
		{
			if (requestCode < 0)
			{
				StartActivity(intent);
				return;
			}
			var code = m_nextFragmentRequest++;
			m_fragmentRequests[code] = (fragment, requestCode);
			ActivityStack.Start(this, intent, code);
		}

		public void SetResult([GeneratedEnum] Result resultCode) => SetResult(resultCode, null);

		public void SetResult([GeneratedEnum] Result resultCode, Intent data)
		{
			ResultCode = resultCode;
			ResultData = data;
		}

		public virtual void InvalidateOptionsMenu()
		{
			if (m_menuPending || State == ActivityState.Initial || State == ActivityState.Destroyed)
				return;
			m_menuPending = true;
			MainLoop.Instance.Post(() =>
			{
				m_menuPending = false;
				BuildOptionsMenu();
			});
		}

		internal void BuildOptionsMenu()
		{
			if (State == ActivityState.Destroyed)
				return;
			var menu = new Menu();
			var show = OnCreateOptionsMenu(menu);
			CreateFragmentMenus(menu, MenuInflater);
			OptionsMenu = show && menu.Size() != 0 ? menu : null;
		}

		internal virtual void CreateFragmentMenus(IMenu menu, MenuInflater inflater) => FragmentCore.CreateOptionsMenu(menu, inflater);

		/// <summary>The person chose an options-menu item (or the action bar's home).</summary>
		internal bool SelectMenuItem(IMenuItem item) => OnOptionsItemSelected(item) || FragmentsSelectMenuItem(item);

		internal virtual bool FragmentsSelectMenuItem(IMenuItem item) => FragmentCore.OptionsItemSelected(item);

		/// <summary>Moves this activity's fragments along with it.</summary>
		internal virtual void DispatchFragmentState(FragmentLifecycle state) => FragmentCore.DispatchState(state);

		internal void DeliverResult(int requestCode, Result resultCode, Intent data)
		{
			if (m_fragmentRequests.TryGetValue(requestCode, out var request))
			{
				m_fragmentRequests.Remove(requestCode);
				request.Fragment.PerformActivityResult(request.RequestCode, (int)resultCode, data);
				return;
			}
			OnActivityResult(requestCode, resultCode, data);
		}

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnPostCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnRestart()
		{
		}

		protected virtual void OnResume()
		{
		}

		protected virtual void OnPostResume()
		{
		}

		protected virtual void OnPause()
		{
		}

		protected virtual void OnStop()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		protected virtual void OnSaveInstanceState(Bundle outState)
		{
		}

		protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
		}

		public virtual void OnAttachedToWindow()
		{
		}

		public virtual void OnWindowFocusChanged(bool hasFocus)
		{
		}

		public virtual void OnConfigurationChanged(Configuration newConfig)
		{
		}

		public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

		public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

		/// <summary>Pops the fragment back stack if it has an entry, else finishes.</summary>
		public virtual void OnBackPressed()
		{
			if (!FragmentManager.PopBackStackImmediate())
				Finish();
		}

		internal void PerformCreate(Bundle savedInstanceState)
		{
			OnCreate(savedInstanceState);
			State = ActivityState.Created;
			Application.Notify(x => x.OnActivityCreated(this, savedInstanceState));
			DispatchFragmentState(FragmentLifecycle.ViewCreated);
			OnPostCreate(savedInstanceState);
		}

		internal void PerformStart(bool restart)
		{
			if (restart)
				OnRestart();
			OnStart();
			State = ActivityState.Started;
			Application.Notify(x => x.OnActivityStarted(this));
			DispatchFragmentState(FragmentLifecycle.Started);
		}

		internal virtual void PerformResume()
		{
			OnResume();
			State = ActivityState.Resumed;
			Application.Notify(x => x.OnActivityResumed(this));
			DispatchFragmentState(FragmentLifecycle.Resumed);
			OnPostResume();
		}

		internal void PerformPause()
		{
			DispatchFragmentState(FragmentLifecycle.Started);
			OnPause();
			State = ActivityState.Paused;
			Application.Notify(x => x.OnActivityPaused(this));
		}

		internal void PerformStop()
		{
			if (!m_finishing)
			{
				var outState = new Bundle();
				OnSaveInstanceState(outState);
				Application.Notify(x => x.OnActivitySaveInstanceState(this, outState));
			}
			DispatchFragmentState(FragmentLifecycle.ViewCreated);
			OnStop();
			State = ActivityState.Stopped;
			Application.Notify(x => x.OnActivityStopped(this));
		}

		internal void PerformDestroy()
		{
			m_finishing = true;
			DispatchFragmentState(FragmentLifecycle.Initial);
			OnDestroy();
			State = ActivityState.Destroyed;
			Application.Notify(x => x.OnActivityDestroyed(this));
		}
	}

	/// <summary>The activities of the app, bottom to top, and the launches and finishes that change them.</summary>
	internal static class ActivityStack
	{
		private static readonly List<Activity> s_stack = new List<Activity>();

		public static Activity Top
		{
			get
			{
				lock (s_stack)
					return s_stack.LastOrDefault();
			}
		}

		public static IReadOnlyList<Activity> Activities
		{
			get
			{
				lock (s_stack)
					return s_stack.ToList();
			}
		}

		public static void Start(Activity caller, Intent intent, int requestCode) => MainLoop.Instance.Post(() => StartNow(caller, intent, requestCode));

		public static void Finish(Activity activity) => MainLoop.Instance.Post(() => FinishNow(activity));

		private static void StartNow(Activity caller, Intent intent, int requestCode)
		{
			var type = intent.Component;
			if (type == null)
			{
				// An intent with no component class is only recorded and answered with Canceled.
				// Android would resolve it to a matching activity, possibly in another app, or
				// throw ActivityNotFoundException when none matches.
				DeviceHost.RecordExternalIntent(intent);
				caller?.DeliverResult(requestCode, Result.Canceled, null);
				return;
			}
			if (!typeof(Activity).IsAssignableFrom(type) || type.IsAbstract)
				throw new ActivityNotFoundException("Unable to find explicit activity class " + type.FullName);

			if (intent.Flags.HasFlag(ActivityFlags.NewTask) && intent.Flags.HasFlag(ActivityFlags.ClearTask))
			{
				foreach (var old in Activities.AsEnumerable().Reverse())
					Destroy(old);
			}
			else if (intent.Flags.HasFlag(ActivityFlags.ClearTop))
			{
				var existing = Activities.LastOrDefault(x => x.GetType() == type);
				if (existing != null)
				{
					foreach (var old in Activities.Skip(Activities.ToList().IndexOf(existing)).Reverse())
						Destroy(old);
				}
			}

			var previous = Top;
			var activity = (Activity)Activator.CreateInstance(type);
			activity.Intent = intent;
			activity.Caller = requestCode >= 0 ? caller : null;
			activity.RequestCode = requestCode;

			if (previous != null && previous.State == ActivityState.Resumed)
				previous.PerformPause();
			lock (s_stack)
				s_stack.Add(activity);

			// The saved state is always null here, because this stack never recreates an activity
			// from the Bundle that PerformStop saves. Android passes that Bundle back when it
			// recreates an activity after a configuration change or after the process was killed.
			activity.PerformCreate(null);
			if (activity.IsFinishing)
			{
				Destroy(activity);
				if (previous != null && previous.State != ActivityState.Destroyed)
					Resume(previous, false);
				return;
			}
			activity.PerformStart(false);
			activity.PerformResume();
			activity.OnAttachedToWindow();
			activity.OnWindowFocusChanged(true);
			activity.BuildOptionsMenu();

			if (previous != null && previous.State != ActivityState.Destroyed)
			{
				previous.OnWindowFocusChanged(false);
				previous.PerformStop();
				if (IsNoHistory(previous))
					Destroy(previous);
			}
		}

		private static bool IsNoHistory(Activity activity)
		{
			var attribute = (ActivityAttribute)Attribute.GetCustomAttribute(activity.GetType(), typeof(ActivityAttribute));
			return (attribute?.NoHistory ?? false) || (activity.Intent?.Flags.HasFlag(ActivityFlags.NoHistory) ?? false);
		}

		private static void FinishNow(Activity activity)
		{
			if (activity.State == ActivityState.Destroyed)
				return;
			var wasTop = Top == activity;
			if (wasTop && activity.State == ActivityState.Resumed)
				activity.PerformPause();
			lock (s_stack)
				s_stack.Remove(activity);
			var next = Top;
			if (wasTop && next != null)
			{
				if (activity.Caller == next)
					next.DeliverResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
				Resume(next, true);
			}
			Destroy(activity);
		}

		private static void Resume(Activity activity, bool restart)
		{
			if (activity.State == ActivityState.Stopped)
				activity.PerformStart(restart);
			if (activity.State != ActivityState.Resumed)
				activity.PerformResume();
			activity.OnWindowFocusChanged(true);
		}

		/// <summary>Takes an activity down to destroyed (from wherever it is) and out of the stack.</summary>
		private static void Destroy(Activity activity)
		{
			lock (s_stack)
				s_stack.Remove(activity);
			if (activity.State == ActivityState.Resumed)
				activity.PerformPause();
			if (activity.State == ActivityState.Started || activity.State == ActivityState.Paused)
				activity.PerformStop();
			if (activity.State != ActivityState.Destroyed)
				activity.PerformDestroy();
		}
	}

	public class ActivityNotFoundException : Android.Util.AndroidException
	{
		public ActivityNotFoundException(string message)
			: base(message)
		{
		}
	}
}
