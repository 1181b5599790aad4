using Android.Gms.Common;
using Android.Gms.Gcm;
using JetBrains.Annotations;
using Libronix.Utility;

using SysThreadTask = System.Threading.Tasks.Task;

namespace Lorvinix.Mobile.Android.PushNotifications
{
	/// <summary>
	/// Context for push notifications on Android
	/// </summary>
	public sealed class PushNotificationManager
	{
		/// <summary>
		/// Unknown means availability has not been checked yet. The first query caches either None
		/// or GoogleCloudMessaging.
		/// </summary>
		private enum PushServiceType
		{
			Unknown,
			None,
			GoogleCloudMessaging,
		}

		/// <summary>
		/// Registration runs at most once. Initialized is reached on both success and failure, and
		/// there is no path back to NeedsInitialization.
		/// </summary>
		private enum PushServiceRegistrationState
		{
			NeedsInitialization,
			Initializing,
			Initialized,
		}

		private const string c_googleCloudMessagingPrefix = "gcm:";

		[NotNull]
		private static readonly global::Libronix.Utility.Logging.Logger Log = global::Libronix.Utility.Logging.LogManager.GetLogger(typeof(PushNotificationManager).Name);

		private readonly string m_gcmSenderId;
		private PushServiceType m_availablePushServiceType;
		private PushServiceRegistrationState m_serviceState;

		/// <summary>
		/// Event called when push notification service registration is completed, successfully or otherwise
		/// </summary>
		public event System.EventHandler<PushNotificationRegistrationEventArgs> RegistrationCompleted;

		#region Lifecycle

		/// <summary>
		/// Initialize push services if available
		/// </summary>
		public PushNotificationManager()
		{
			m_gcmSenderId = ConfigurationUtility.GetString("GcmSenderId");
			m_serviceState = PushServiceRegistrationState.NeedsInitialization;
			m_availablePushServiceType = PushServiceType.Unknown;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Determine if push notifications are supported
		/// </summary>
		public bool IsSupported()
		{
			return (AvailablePushService() != PushServiceType.None);
		}

		/// <summary>
		/// Register the push notification service asynchronously.
		/// </summary>
		/// <returns>True if the initialization operation has started, false if registration wasn't possible.</returns>
		public bool RegisterPushServiceAsync()
		{
			var pushServiceType = AvailablePushService();

			// A second call while initializing or after completion returns false and does not
			// raise the event again.
			if (pushServiceType == PushServiceType.None || m_serviceState != PushServiceRegistrationState.NeedsInitialization)
				return false;

			// The state is set before the background work starts, so a call made meanwhile is
			// rejected.
			m_serviceState = PushServiceRegistrationState.Initializing;

			if (pushServiceType == PushServiceType.GoogleCloudMessaging)
			{
				Verify.IsTrue(m_serviceState == PushServiceRegistrationState.Initializing);

				var gcm = GoogleCloudMessaging.GetInstance(global::Android.App.Application.Context);
				RegisterGcmInBackgroundAsync(gcm);

				return true;
			}

			FailedInitialization();

			return false;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// The push service available on this platform
		/// </summary>
		private PushServiceType AvailablePushService()
		{
			if (m_availablePushServiceType != PushServiceType.Unknown)
				return m_availablePushServiceType;

			// A missing sender id disables push even when Play Services are present.
			if (m_gcmSenderId != null && CheckGcmServices())
				m_availablePushServiceType = PushServiceType.GoogleCloudMessaging;
			else
				m_availablePushServiceType = PushServiceType.None;

			return m_availablePushServiceType;
		}

		/// <summary>
		/// Check for Google services
		/// </summary>
		/// <returns>True if available</returns>
		private bool CheckGcmServices()
		{
			var availability = GoogleApiAvailability.Instance;
			var result = availability.IsGooglePlayServicesAvailable(global::Android.App.Application.Context);
			// Any non-success result counts as unavailable. Only the logging differs between
			// resolvable and unresolvable errors.
			if (result != ConnectionResult.Success)
			{
				if (availability.IsUserResolvableError(result))
				{
					Log.Error("Google Play Services are not installed on this device or may not be available, IsUserResolvableError, Error {0}", result);
				}
				else
				{
					Log.Info("This device is not supported.");
				}
				return false;
			}

			return true;
		}

		/// <summary>
		/// Fire the <see cref="RegistrationCompleted"/> event indicating registration failure and update state accordingly
		/// </summary>
		private void FailedInitialization()
		{
			EventHandlerUtility.Raise(RegistrationCompleted, this, new PushNotificationRegistrationEventArgs(success: false, notificationToken: null));
			// Availability is forced to None, so IsSupported returns false after a failure.
			m_availablePushServiceType = PushServiceType.None;
			m_serviceState = PushServiceRegistrationState.Initialized;
		}

		/// <summary>
		/// The handler is raised on a thread-pool thread, not on the caller's thread.
		/// </summary>
		private async void RegisterGcmInBackgroundAsync(GoogleCloudMessaging gcm)
		{
			await SysThreadTask.Run(() =>
			{
				try
				{
					// NOTE: this call can apparently block for 30s to several minutes waiting for GCM to check-in and retrieve a token
					var notificationToken = gcm.Register(m_gcmSenderId);
					// An empty or null token is passed on without the prefix, still with success
					// set to true.
					if (!string.IsNullOrEmpty(notificationToken))
						notificationToken = c_googleCloudMessagingPrefix + notificationToken;

					EventHandlerUtility.Raise(RegistrationCompleted, this, new PushNotificationRegistrationEventArgs(success: true, notificationToken: notificationToken));

					// The state becomes Initialized only after subscribers have run.
					m_serviceState = PushServiceRegistrationState.Initialized;

					Log.Info("Device registered, notificationToken={0}", notificationToken);
				}
				catch (Java.IO.IOException ex)
				{
					Log.Warn("Exception in RegisterGcmInBackgroundAsync: {0}", ex);
					FailedInitialization();
				}
			});
		}

		#endregion
	}
}
