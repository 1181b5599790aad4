// Stand-in of MvvmCross (stubs/MvvmCross): tracks the app's activities through the application's lifecycle callbacks; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using MvvmCross.Platforms.Android.Views;

namespace MvvmCross.Platforms.Android
{
	public interface IMvxAndroidCurrentTopActivity
	{
		/// <summary>The resumed (top) activity, or null.</summary>
		Activity Activity { get; }
	}

	/// <summary>Keeps the top activity and the live ones, and tells the lifetime monitor of each start and stop.</summary>
	public class MvxActivityLifecycleCallbacks : Java.Lang.Object, Application.IActivityLifecycleCallbacks, IMvxAndroidCurrentTopActivity
	{
		private readonly MvxAndroidLifetimeMonitor m_lifetimeMonitor;
		private readonly List<Activity> m_activities = new List<Activity>();
		private Activity m_top;

		public MvxActivityLifecycleCallbacks(MvxAndroidLifetimeMonitor lifetimeMonitor)
		{
			m_lifetimeMonitor = lifetimeMonitor;
		}

		/// <summary>Raised after an activity's OnStart (its content view exists by then).</summary>
		public event EventHandler<ActivityEventArgs> ActivityStarted;

		public Activity Activity
		{
			get
			{
				lock (m_activities)
					return m_top;
			}
		}

		/// <summary>The activities created and not yet destroyed, oldest first.</summary>
		public IReadOnlyList<Activity> Activities
		{
			get
			{
				lock (m_activities)
					return m_activities.ToList();
			}
		}

		public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
		{
			lock (m_activities)
				m_activities.Add(activity);
			m_lifetimeMonitor.OnCreate(activity, savedInstanceState);
		}

		public void OnActivityStarted(Activity activity)
		{
			m_lifetimeMonitor.OnStart(activity);
			ActivityStarted?.Invoke(this, new ActivityEventArgs(activity));
		}

		public void OnActivityResumed(Activity activity)
		{
			lock (m_activities)
				m_top = activity;
			m_lifetimeMonitor.OnResume(activity);
		}

		public void OnActivityPaused(Activity activity)
		{
			lock (m_activities)
			{
				if (m_top == activity)
					m_top = null;
			}
			m_lifetimeMonitor.OnPause(activity);
		}

		public void OnActivityStopped(Activity activity)
		{
			m_lifetimeMonitor.OnStop(activity);
		}

		public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
		{
		}

		public void OnActivityDestroyed(Activity activity)
		{
			lock (m_activities)
				m_activities.Remove(activity);
			m_lifetimeMonitor.OnDestroy(activity);
		}

		public class ActivityEventArgs : EventArgs
		{
			public ActivityEventArgs(Activity activity)
			{
				Activity = activity;
			}

			public Activity Activity { get; }
		}
	}
}
