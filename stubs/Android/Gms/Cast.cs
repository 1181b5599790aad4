// Stand-in for Google Cast of Play Services (Android.Gms.Cast.*, stubs/Android): the options come from the manifest's options provider; the stand-in device finds no cast devices, so no session ever starts; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Org.Json;

namespace Android.Gms.Cast
{
	public class CastDevice : Java.Lang.Object
	{
		public virtual string FriendlyName { get; internal set; }

		/// <summary>The cast device a route's extras name; routes of the stand-in carry none.</summary>
		public static CastDevice GetFromBundle(Bundle extras) => null;
	}

	public sealed class CastMediaControlIntent : Java.Lang.Object
	{
		public const string DefaultMediaReceiverApplicationId = "CC1AD845";

		public static string CategoryForCast(string applicationId) => "com.google.android.gms.cast.CATEGORY_CAST/" + applicationId;
	}

	public class TextTrackStyle : Java.Lang.Object
	{
	}

	public class MediaMetadata : Java.Lang.Object
	{
		public const string KeyTitle = "com.google.android.gms.cast.metadata.TITLE";
		public const int MediaTypeMovie = 1;

		private readonly Dictionary<string, string> m_values = new Dictionary<string, string>();

		public MediaMetadata(int mediaType)
		{
			MediaType = mediaType;
		}

		public int MediaType { get; }

		public virtual void PutString(string key, string value) => m_values[key] = value;

		public virtual string GetString(string key) => m_values.TryGetValue(key, out var value) ? value : null;
	}

	public class MediaInfo : Java.Lang.Object
	{
		public const int StreamTypeNone = 0;
		public const int StreamTypeBuffered = 1;

		private MediaInfo(string contentId)
		{
			ContentId = contentId;
		}

		public virtual string ContentId { get; }

		public virtual string ContentType { get; private set; }

		public virtual JSONObject CustomData { get; private set; }

		public virtual long StreamDuration { get; private set; }

		public virtual int StreamType { get; private set; }

		public virtual TextTrackStyle TextTrackStyle { get; private set; }

		public MediaMetadata Metadata { get; private set; }

		public class Builder : Java.Lang.Object
		{
			private readonly MediaInfo m_info;

			public Builder(string contentId)
			{
				m_info = new MediaInfo(contentId);
			}

			public Builder SetContentType(string contentType)
			{
				m_info.ContentType = contentType;
				return this;
			}

			public Builder SetMetadata(MediaMetadata metadata)
			{
				m_info.Metadata = metadata;
				return this;
			}

			public Builder SetStreamType(int streamType)
			{
				m_info.StreamType = streamType;
				return this;
			}

			public MediaInfo Build() => m_info;
		}
	}

	public class MediaQueueItem : Java.Lang.Object
	{
		private MediaQueueItem(MediaInfo media, bool autoplay, double preloadTime)
		{
			Media = media;
			Autoplay = autoplay;
			PreloadTime = preloadTime;
		}

		public MediaInfo Media { get; }

		public bool Autoplay { get; }

		public double PreloadTime { get; }

		public class Builder : Java.Lang.Object
		{
			private readonly MediaInfo m_media;
			private bool m_autoplay = true;
			private double m_preloadTime;

			public Builder(MediaInfo media)
			{
				m_media = media;
			}

			public Builder SetAutoplay(bool autoplay)
			{
				m_autoplay = autoplay;
				return this;
			}

			public Builder SetPreloadTime(double preloadTime)
			{
				m_preloadTime = preloadTime;
				return this;
			}

			public MediaQueueItem Build() => new MediaQueueItem(m_media, m_autoplay, m_preloadTime);
		}
	}

	public class MediaStatus : Java.Lang.Object
	{
		public const int IdleReasonNone = 0;
		public const int IdleReasonFinished = 1;
		public const int IdleReasonCanceled = 2;
		public const int IdleReasonInterrupted = 3;
		public const int IdleReasonError = 4;
		public const int PlayerStateUnknown = 0;
		public const int PlayerStateIdle = 1;
		public const int PlayerStatePlaying = 2;
		public const int PlayerStatePaused = 3;
		public const int PlayerStateBuffering = 4;
		public const int RepeatModeRepeatOff = 0;

		internal MediaStatus()
		{
		}

		public virtual JSONObject CustomData { get; internal set; }

		public virtual int IdleReason { get; internal set; }

		public virtual bool IsMute { get; internal set; }

		public virtual MediaInfo MediaInfo { get; internal set; }

		public virtual double PlaybackRate { get; internal set; } = 1;

		public virtual int PlayerState { get; internal set; }

		public virtual long StreamPosition { get; internal set; }

		public virtual double StreamVolume { get; internal set; } = 1;

		public virtual long[] GetActiveTrackIds() => new long[0];
	}
}

namespace Android.Gms.Cast.Framework
{
	using Android.Gms.Cast.Framework.Media;

	/// <summary>
	/// Unlike the real factory, this one does not attach a media route provider to the item; it
	/// only looks the item up.
	/// </summary>
	public class CastButtonFactory : Java.Lang.Object
	{
		/// <summary>The menu item that holds the cast button.</summary>
		public static IMenuItem SetUpMediaRouteButton(Context context, IMenu menu, int menuResourceId) => menu.FindItem(menuResourceId);
	}

	public interface IOptionsProvider : IJavaObject
	{
		IList<SessionProvider> GetAdditionalSessionProviders(Context context);

		CastOptions GetCastOptions(Context context);
	}

	public interface ISessionManagerListener : IJavaObject
	{
		void OnSessionEnded(Java.Lang.Object session, int error);

		void OnSessionEnding(Java.Lang.Object session);

		void OnSessionResumed(Java.Lang.Object session, bool wasSuspended);

		void OnSessionResumeFailed(Java.Lang.Object session, int error);

		void OnSessionResuming(Java.Lang.Object session, string sessionId);

		void OnSessionStarted(Java.Lang.Object session, string sessionId);

		void OnSessionStartFailed(Java.Lang.Object session, int error);

		void OnSessionStarting(Java.Lang.Object session);

		void OnSessionSuspended(Java.Lang.Object session, int reason);
	}

	public abstract class SessionProvider : Java.Lang.Object
	{
	}

	public abstract class Session : Java.Lang.Object
	{
	}

	public class CastSession : Session
	{
		internal CastSession()
		{
		}

		public virtual CastDevice CastDevice { get; internal set; }

		public virtual RemoteMediaClient RemoteMediaClient { get; } = new RemoteMediaClient();
	}

	public class SessionManager : Java.Lang.Object
	{
		private readonly List<ISessionManagerListener> m_listeners = new List<ISessionManagerListener>();

		internal SessionManager()
		{
		}

		/// <summary>
		/// Always null here, because this stub never starts a session, while the real manager
		/// returns the active cast session; callers must handle null.
		/// </summary>
		public virtual CastSession CurrentCastSession => null;

		/// <summary>
		/// Listeners are stored but never called, since no session starts or ends in this stub; the
		/// real manager notifies them of each session change.
		/// </summary>
		public virtual void AddSessionManagerListener(ISessionManagerListener listener) => m_listeners.Add(listener);

		public virtual void RemoveSessionManagerListener(ISessionManagerListener listener) => m_listeners.Remove(listener);

		/// <summary>
		/// The body is empty: there is no session to end in this stub.
		/// </summary>
		public virtual void EndCurrentSession(bool stopCasting)
		{
		}
	}

	/// <summary>
	/// Made once, from the options of the class that the app's manifest names in the application's
	/// OPTIONS_PROVIDER_CLASS_NAME meta-data (its Java name: Register, or an Activity/Service Name); without it, it throws.
	/// </summary>
	public class CastContext : Java.Lang.Object
	{
		private const string c_optionsProviderKey = "com.google.android.gms.cast.framework.OPTIONS_PROVIDER_CLASS_NAME";
		private static readonly object s_lock = new object();
		private static CastContext s_instance;

		private CastContext(CastOptions castOptions)
		{
			CastOptions = castOptions;
		}

		/// <summary>
		/// The first call builds the instance from the options provider, and later calls return the
		/// same one under the lock. Any error from the lookup is thrown on each call until a lookup
		/// succeeds.
		/// </summary>
		public static CastContext GetSharedInstance(Context context)
		{
			lock (s_lock)
				return s_instance ??= new CastContext(FindOptionsProvider().GetCastOptions(context.ApplicationContext));
		}

		public virtual CastOptions CastOptions { get; }

		public virtual SessionManager SessionManager { get; } = new SessionManager();

		/// <summary>
		/// Unlike the real library, which loads the class by its Java name, this stub reads the
		/// meta-data from AndroidManifest.xml resources embedded in loaded assemblies. It then
		/// matches the name against each IOptionsProvider type's Register, Service or Activity
		/// name, or against its namespace in lower case followed by the type name. For example,
		/// type My.App.Options matches "my.app.Options".
		/// </summary>
		private static IOptionsProvider FindOptionsProvider()
		{
			var android = XNamespace.Get("http://schemas.android.com/apk/res/android");
			var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(x => !x.IsDynamic).ToList();
			var className = assemblies
				.SelectMany(x => x.GetManifestResourceNames().Where(n => n.EndsWith("AndroidManifest.xml", StringComparison.Ordinal)).Select(n => (Assembly: x, Name: n)))
				.Select(x => { using (var stream = x.Assembly.GetManifestResourceStream(x.Name)) return XDocument.Load(stream); })
				.SelectMany(x => x.Root.Elements("application").Elements("meta-data"))
				.Where(x => (string)x.Attribute(android + "name") == c_optionsProviderKey)
				.Select(x => (string)x.Attribute(android + "value"))
				.FirstOrDefault() ?? throw new Java.Lang.RuntimeException("The manifest names no " + c_optionsProviderKey + ".");
			var type = assemblies.SelectMany(GetTypes).FirstOrDefault(x => typeof(IOptionsProvider).IsAssignableFrom(x) && JavaNames(x).Contains(className))
				?? throw new Java.Lang.RuntimeException("Cannot find the cast options provider " + className + ".");
			Android.Util.Log.Info("CastContext", "options provider " + className);
			return (IOptionsProvider)Activator.CreateInstance(type);
		}

		private static IEnumerable<Type> GetTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException ex)
			{
				return ex.Types.Where(x => x != null);
			}
		}

		private static IEnumerable<string> JavaNames(Type type)
		{
			yield return type.GetCustomAttribute<RegisterAttribute>(false)?.Name?.Replace('/', '.');
			yield return type.GetCustomAttribute<Android.App.ServiceAttribute>(false)?.Name;
			yield return type.GetCustomAttribute<Android.App.ActivityAttribute>(false)?.Name;
			yield return (type.Namespace ?? "").ToLowerInvariant() + "." + type.Name;
		}
	}

	public class CastOptions : Java.Lang.Object
	{
		private CastOptions(string receiverApplicationId, CastMediaOptions mediaOptions)
		{
			ReceiverApplicationId = receiverApplicationId;
			CastMediaOptions = mediaOptions;
		}

		public string ReceiverApplicationId { get; }

		public CastMediaOptions CastMediaOptions { get; }

		public sealed class Builder : Java.Lang.Object
		{
			private string m_receiverApplicationId;
			private CastMediaOptions m_mediaOptions;

			public Builder SetReceiverApplicationId(string receiverApplicationId)
			{
				m_receiverApplicationId = receiverApplicationId;
				return this;
			}

			public Builder SetCastMediaOptions(CastMediaOptions mediaOptions)
			{
				m_mediaOptions = mediaOptions;
				return this;
			}

			public CastOptions Build() => new CastOptions(m_receiverApplicationId, m_mediaOptions);
		}
	}
}

namespace Android.Gms.Cast.Framework.Media
{
	public class NotificationOptions : Java.Lang.Object
	{
		private NotificationOptions(string targetActivityClassName)
		{
			TargetActivityClassName = targetActivityClassName;
		}

		public string TargetActivityClassName { get; }

		public sealed class Builder : Java.Lang.Object
		{
			private string m_targetActivityClassName;

			public Builder SetTargetActivityClassName(string targetActivityClassName)
			{
				m_targetActivityClassName = targetActivityClassName;
				return this;
			}

			public NotificationOptions Build() => new NotificationOptions(m_targetActivityClassName);
		}
	}

	public class CastMediaOptions : Java.Lang.Object
	{
		private CastMediaOptions(string expandedControllerActivityClassName, NotificationOptions notificationOptions)
		{
			ExpandedControllerActivityClassName = expandedControllerActivityClassName;
			NotificationOptions = notificationOptions;
		}

		public string ExpandedControllerActivityClassName { get; }

		public NotificationOptions NotificationOptions { get; }

		public sealed class Builder : Java.Lang.Object
		{
			private string m_expandedControllerActivityClassName;
			private NotificationOptions m_notificationOptions;

			public Builder SetExpandedControllerActivityClassName(string activityClassName)
			{
				m_expandedControllerActivityClassName = activityClassName;
				return this;
			}

			public Builder SetNotificationOptions(NotificationOptions notificationOptions)
			{
				m_notificationOptions = notificationOptions;
				return this;
			}

			public CastMediaOptions Build() => new CastMediaOptions(m_expandedControllerActivityClassName, m_notificationOptions);
		}
	}

	/// <summary>The media client of a cast session: keeps what it was asked to play; requests complete at once.</summary>
	public class RemoteMediaClient : Java.Lang.Object
	{
		private readonly List<IListener> m_listeners = new List<IListener>();

		internal RemoteMediaClient()
		{
		}

		public virtual MediaStatus MediaStatus { get; } = new MediaStatus();

		/// <summary>
		/// The real client estimates the position as playback advances, but here it stays at the
		/// last position that was set.
		/// </summary>
		public virtual long ApproximateStreamPosition => MediaStatus.StreamPosition;

		public virtual void AddListener(IListener listener) => m_listeners.Add(listener);

		public virtual void RemoveListener(IListener listener) => m_listeners.Remove(listener);

		public virtual PendingResult Load(MediaInfo mediaInfo, bool autoplay, long playPosition) => Update(mediaInfo, autoplay, playPosition);

		/// <summary>
		/// Only the item at startIndex is played, taking its Autoplay flag; repeatMode, customData
		/// and the rest of the queue are ignored, unlike the real client.
		/// </summary>
		public virtual PendingResult QueueLoad(MediaQueueItem[] items, int startIndex, int repeatMode, long playPosition, JSONObject customData) => Update(items[startIndex].Media, items[startIndex].Autoplay, playPosition);

		public virtual PendingResult Play() => Update(MediaStatus.MediaInfo, true, MediaStatus.StreamPosition);

		public virtual PendingResult Pause() => Update(MediaStatus.MediaInfo, false, MediaStatus.StreamPosition);

		/// <summary>
		/// State changes at once, and listeners are called synchronously before the call returns,
		/// unlike the real client, which waits for the receiver. Iterating a copy of the list lets
		/// a listener remove itself during the loop.
		/// </summary>
		private PendingResult Update(MediaInfo mediaInfo, bool playing, long position)
		{
			MediaStatus.MediaInfo = mediaInfo;
			MediaStatus.PlayerState = playing ? MediaStatus.PlayerStatePlaying : MediaStatus.PlayerStatePaused;
			MediaStatus.StreamPosition = position;
			foreach (var listener in m_listeners.ToArray())
				listener.OnStatusUpdated();
			return new CompletedPendingResult();
		}

		public interface IListener : IJavaObject
		{
			void OnAdBreakStatusUpdated();

			void OnMetadataUpdated();

			void OnPreloadStatusUpdated();

			void OnQueueStatusUpdated();

			void OnSendingRemoteMediaRequest();

			void OnStatusUpdated();
		}
	}
}

namespace Android.Gms.Cast.Framework.Media.Widget
{
	/// <summary>
	/// A plain activity with none of the real playback controls.
	/// </summary>
	public class ExpandedControllerActivity : Android.Support.V7.App.AppCompatActivity
	{
		public ExpandedControllerActivity()
		{
		}
	}
}
