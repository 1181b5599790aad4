// Stand-in for the support library v7 (Android.Support.V7.App, .Media, stubs/Android): AppCompatActivity with its action bar, the drawer toggle, the media router; not the real library.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.Media;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.App
{
	public class AppCompatActivity : FragmentActivity
	{
		private ActionBar m_actionBar;

		public AppCompatActivity()
		{
		}

		protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		/// <summary>
		/// This always gives an action bar, made on first use. In AppCompat it is null when the
		/// theme has no action bar.
		/// </summary>
		public virtual ActionBar SupportActionBar => m_actionBar ?? (m_actionBar = new DeviceActionBar(this));
	}

	public abstract class ActionBar : Java.Lang.Object
	{
		public abstract View CustomView { get; set; }

		public abstract void SetCustomView(View view, LayoutParams layoutParams);

		public abstract void SetDisplayHomeAsUpEnabled(bool showHomeAsUp);

		public abstract void SetDisplayShowCustomEnabled(bool showCustom);

		public class LayoutParams : ViewGroup.MarginLayoutParams
		{
			public LayoutParams(int width, int height)
				: base(width, height)
			{
			}
		}
	}

	/// <summary>The action bar: a frame at the top of the activity's window holding the custom view; "home" becomes a menu choice.</summary>
	internal sealed class DeviceActionBar : ActionBar
	{
		private readonly Android.App.Activity m_activity;
		private readonly FrameLayout m_bar;
		private View m_customView;

		public DeviceActionBar(Android.App.Activity activity)
		{
			m_activity = activity;
			m_bar = new FrameLayout(activity);
			((ViewGroup)activity.Window.DecorView).AddView(m_bar, 0);
		}

		public override View CustomView
		{
			get => m_customView;
			set => SetCustomView(value, null);
		}

		public override void SetCustomView(View view, LayoutParams layoutParams)
		{
			m_bar.RemoveAllViews();
			m_customView = view;
			if (view != null)
			{
				view.LayoutParameters = layoutParams ?? view.LayoutParameters;
				m_bar.AddView(view);
			}
		}

		public override void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => m_activity.HomeAsUp = showHomeAsUp;

		public override void SetDisplayShowCustomEnabled(bool showCustom) => m_bar.Visibility = showCustom ? ViewStates.Visible : ViewStates.Gone;
	}

	/// <summary>Ties a navigation drawer to the action bar; the stand-in's drawer never moves, so only the callbacks exist.</summary>
	public class ActionBarDrawerToggle : Java.Lang.Object
	{
		/// <summary>
		/// All arguments are ignored and every method here is empty. The support library's toggle
		/// shows the drawer indicator in the action bar, and SyncState updates it.
		/// </summary>
		public ActionBarDrawerToggle(Android.App.Activity activity, DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes)
		{
		}

		public virtual void OnDrawerClosed(View drawerView)
		{
		}

		public virtual void OnDrawerOpened(View drawerView)
		{
		}

		public virtual void OnDrawerSlide(View drawerView, float slideOffset)
		{
		}

		public virtual void OnDrawerStateChanged(int newState)
		{
		}

		public virtual void SyncState()
		{
		}
	}

	/// <summary>The cast button: the stand-in device finds no routes.</summary>
	public class MediaRouteButton : View
	{
		public MediaRouteButton(Context context)
			: base(context)
		{
		}

		public MediaRouteButton(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public virtual MediaRouteSelector RouteSelector { get; set; }
	}

	public class MediaRouteChooserDialogFragment : Android.Support.V4.App.DialogFragment
	{
	}
}

namespace Android.Support.V7.Media
{
	/// <summary>The media routes of the device: the stand-in has none besides itself, so callbacks never fire.</summary>
	public sealed class MediaRouter : Java.Lang.Object
	{
		public const int CallbackFlagPerformActiveScan = 1;

		private static readonly MediaRouter s_instance = new MediaRouter();
		private readonly List<Callback> m_callbacks = new List<Callback>();

		private MediaRouter()
		{
		}

		public static MediaRouter GetInstance(Context context) => s_instance;

		/// <summary>
		/// This list stays empty, whereas the support library lists at least the device's default
		/// route.
		/// </summary>
		public IList<RouteInfo> Routes { get; } = new List<RouteInfo>();

		/// <summary>
		/// The flags are ignored and the callback is never invoked. Registering the same callback
		/// twice lists it twice, where the support library updates the existing entry.
		/// </summary>
		public void AddCallback(MediaRouteSelector selector, Callback callback, int flags)
		{
			Android.Util.Log.Debug("MediaRouter", "scanning for " + string.Join(", ", selector.Categories) + ": no routes");
			m_callbacks.Add(callback);
		}

		public void RemoveCallback(Callback callback) => m_callbacks.Remove(callback);

		public abstract class Callback : Java.Lang.Object
		{
			protected Callback()
			{
			}

			public virtual void OnRouteAdded(MediaRouter router, RouteInfo route)
			{
			}

			public virtual void OnRouteChanged(MediaRouter router, RouteInfo route)
			{
			}

			public virtual void OnRouteRemoved(MediaRouter router, RouteInfo route)
			{
			}

			public virtual void OnRouteSelected(MediaRouter router, RouteInfo route)
			{
			}

			public virtual void OnRouteUnselected(MediaRouter router, RouteInfo route)
			{
			}
		}

		public class RouteInfo : Java.Lang.Object
		{
			internal RouteInfo(string name, Bundle extras)
			{
				Name = name;
				Extras = extras;
			}

			public Bundle Extras { get; }

			public string Name { get; }
		}
	}

	public sealed class MediaRouteSelector : Java.Lang.Object
	{
		private MediaRouteSelector(IList<string> categories)
		{
			Categories = categories;
		}

		public IList<string> Categories { get; }

		public sealed class Builder : Java.Lang.Object
		{
			private readonly List<string> m_categories = new List<string>();

			public Builder AddControlCategory(string category)
			{
				m_categories.Add(category);
				return this;
			}

			public MediaRouteSelector Build() => new MediaRouteSelector(m_categories);
		}
	}
}
