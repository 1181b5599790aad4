// Stand-in for the support library v4 (Android.Support.V4.*, stubs/Android): FragmentActivity, compat helpers, local broadcasts and media sessions; not the real library.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.App
{
	public class SupportActivity : Android.App.Activity
	{
		public SupportActivity()
		{
		}

		protected SupportActivity(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}
	}

	/// <summary>An activity hosting support fragments (SupportFragmentManager) besides the framework ones.</summary>
	public class FragmentActivity : SupportActivity
	{
		private FragmentManager m_supportManager;

		public FragmentActivity()
		{
		}

		protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		private FragmentManager SupportManager => m_supportManager ?? (m_supportManager = new FragmentManager(new FragmentManagerCore(this, null)));

		internal FragmentManagerCore SupportCore => SupportManager.Core;

		public virtual FragmentManager SupportFragmentManager => SupportManager;

		/// <summary>Called after OnResume: moves the support fragments to resumed.</summary>
		protected virtual void OnResumeFragments() => SupportCore.DispatchState(FragmentLifecycle.Resumed);

		public override void OnBackPressed()
		{
			if (!SupportFragmentManager.PopBackStackImmediate())
				base.OnBackPressed();
		}

		internal override void DispatchFragmentState(FragmentLifecycle state)
		{
			base.DispatchFragmentState(state);
			if (state != FragmentLifecycle.Resumed)
				SupportCore.DispatchState(state);
		}

		internal override void PerformResume()
		{
			base.PerformResume();
			OnResumeFragments();
		}

		internal override void CreateFragmentMenus(IMenu menu, MenuInflater inflater)
		{
			base.CreateFragmentMenus(menu, inflater);
			SupportCore.CreateOptionsMenu(menu, inflater);
		}

		internal override bool FragmentsSelectMenuItem(IMenuItem item) => base.FragmentsSelectMenuItem(item) || SupportCore.OptionsItemSelected(item);
	}
}

namespace Android.Support.V4.Content
{
	public class ContextCompat : Java.Lang.Object
	{
		/// <summary>
		/// Resolves the color with no theme, whereas the support library's version uses the
		/// context's theme on newer Android versions.
		/// </summary>
		public static int GetColor(Context context, int id) => context.Resources.GetColor(id, null);

		public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
	}

	/// <summary>Broadcasts within the app: delivered to the receivers registered here, on the main thread.</summary>
	public class LocalBroadcastManager : Java.Lang.Object
	{
		private static readonly LocalBroadcastManager s_instance = new LocalBroadcastManager();
		private readonly List<(BroadcastReceiver Receiver, IntentFilter Filter)> m_receivers = new List<(BroadcastReceiver, IntentFilter)>();

		public static LocalBroadcastManager GetInstance(Context context) => s_instance;

		public virtual void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
		{
			lock (m_receivers)
				m_receivers.Add((receiver, filter));
		}

		public virtual void UnregisterReceiver(BroadcastReceiver receiver)
		{
			lock (m_receivers)
				m_receivers.RemoveAll(x => x.Receiver == receiver);
		}

		public virtual bool SendBroadcast(Intent intent)
		{
			List<BroadcastReceiver> receivers;
			lock (m_receivers)
				receivers = m_receivers.FindAll(x => x.Filter.HasAction(intent.Action)).ConvertAll(x => x.Receiver);
			foreach (var receiver in receivers)
				MainLoop.Instance.Post(() => receiver.OnReceive(Android.App.Application.Context, intent));
			return receivers.Count != 0;
		}
	}
}

namespace Android.Support.V4.Content.Res
{
	public sealed class ResourcesCompat : Java.Lang.Object
	{
		public static int GetColor(Resources res, int id, Resources.Theme theme) => res.GetColor(id, theme);
	}
}

namespace Android.Support.V4.Widget
{
	/// <summary>
	/// No drawer behaviour: it holds children like any ViewGroup, without the real class's opening,
	/// closing or drawer listeners.
	/// </summary>
	public class DrawerLayout : ViewGroup
	{
		public DrawerLayout(Context context)
			: base(context)
		{
		}

		public DrawerLayout(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}
	}
}

namespace Android.Support.V4.Media.Session
{
	/// <summary>A media session: transport controls of its controllers call its callback; playback states go to the controllers' callbacks.</summary>
	public class MediaSessionCompat : Java.Lang.Object
	{
		private Callback m_callback;
		private readonly List<MediaControllerCompat.Callback> m_controllerCallbacks = new List<MediaControllerCompat.Callback>();

		public MediaSessionCompat(Context context, string tag)
		{
			SessionToken = new Token(this);
		}

		public virtual bool Active { get; set; }

		public virtual Token SessionToken { get; }

		public PlaybackStateCompat PlaybackState { get; private set; }

		public virtual void SetCallback(Callback callback) => m_callback = callback;

		/// <summary>
		/// The flags are dropped and nothing here reads them.
		/// </summary>
		public virtual void SetFlags(int flags)
		{
		}

		public virtual void SetPlaybackState(PlaybackStateCompat state)
		{
			PlaybackState = state;
			foreach (var callback in m_controllerCallbacks.ToArray())
				MainLoop.Instance.Post(() => callback.OnPlaybackStateChanged(state));
		}

		public virtual void Release()
		{
			Active = false;
			m_callback = null;
			m_controllerCallbacks.Clear();
		}

		internal void AddControllerCallback(MediaControllerCompat.Callback callback) => m_controllerCallbacks.Add(callback);

		internal void RemoveControllerCallback(MediaControllerCompat.Callback callback) => m_controllerCallbacks.Remove(callback);

		/// <summary>A transport command from a controller, run on the main loop.</summary>
		internal void Send(string command)
		{
			MainLoop.Instance.Post(() =>
			{
				var callback = m_callback;
				switch (command)
				{
					case "play":
						callback?.OnPlay();
						break;
					case "pause":
						callback?.OnPause();
						break;
					case "rewind":
						callback?.OnRewind();
						break;
					case "fastForward":
						callback?.OnFastForward();
						break;
					case "skipToNext":
						callback?.OnSkipToNext();
						break;
				}
			});
		}

		public abstract class Callback : Java.Lang.Object
		{
			protected Callback()
			{
			}

			public virtual void OnPlay()
			{
			}

			public virtual void OnPause()
			{
			}

			public virtual void OnRewind()
			{
			}

			public virtual void OnFastForward()
			{
			}

			public virtual void OnSkipToNext()
			{
			}
		}

		public sealed class Token : Java.Lang.Object
		{
			internal Token(MediaSessionCompat session)
			{
				Session = session;
			}

			internal MediaSessionCompat Session { get; }
		}
	}

	public sealed class MediaControllerCompat : Java.Lang.Object
	{
		private readonly MediaSessionCompat m_session;

		public MediaControllerCompat(Context context, MediaSessionCompat.Token sessionToken)
		{
			m_session = sessionToken.Session;
			MediaController = new Android.Media.Session.MediaController(m_session.Send);
		}

		/// <summary>The framework controller (Android.Media.Session.MediaController) of the same session.</summary>
		public Java.Lang.Object MediaController { get; }

		public PlaybackStateCompat PlaybackState => m_session.PlaybackState;

		public void RegisterCallback(Callback callback) => m_session.AddControllerCallback(callback);

		public void UnregisterCallback(Callback callback) => m_session.RemoveControllerCallback(callback);

		public abstract class Callback : Java.Lang.Object
		{
			protected Callback()
			{
			}

			public virtual void OnPlaybackStateChanged(PlaybackStateCompat state)
			{
			}
		}
	}

	public sealed class PlaybackStateCompat : Java.Lang.Object
	{
		public const long ActionPause = 2;
		public const long ActionPlay = 4;
		public const long ActionRewind = 8;
		public const long ActionFastForward = 64;
		public const long ActionPlayPause = 512;
		public const int StateNone = 0;
		public const int StateStopped = 1;
		public const int StatePaused = 2;
		public const int StatePlaying = 3;
		public const int StateError = 7;

		private PlaybackStateCompat(int state, long position, float speed, long actions)
		{
			State = state;
			Position = position;
			PlaybackSpeed = speed;
			Actions = actions;
		}

		public int State { get; }

		public long Position { get; }

		public float PlaybackSpeed { get; }

		public long Actions { get; }

		public sealed class Builder : Java.Lang.Object
		{
			private int m_state;
			private long m_position;
			private float m_speed;
			private long m_actions;

			public Builder()
			{
			}

			public Builder SetActions(long capabilities)
			{
				m_actions = capabilities;
				return this;
			}

			public Builder SetState(int state, long position, float playbackSpeed)
			{
				m_state = state;
				m_position = position;
				m_speed = playbackSpeed;
				return this;
			}

			public PlaybackStateCompat Build() => new PlaybackStateCompat(m_state, m_position, m_speed, m_actions);
		}
	}
}
