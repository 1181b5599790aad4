using System;

namespace Lorvinix.Mobile.Android.PushNotifications
{
	/// <summary>
	/// Event args relevant to obtained a registering for push notifications with the device's push service provider e.g. GCM
	/// </summary>
	public sealed class PushNotificationRegistrationEventArgs : EventArgs
	{
		/// <summary>
		/// Success and NotificationToken are set only here. They never change afterwards.
		/// </summary>
		public PushNotificationRegistrationEventArgs(bool success, string notificationToken)
		{
			NotificationToken = notificationToken;
			Success = success;
		}

		/// <summary>
		/// Whether the registration succeeded and we have a <see cref="NotificationToken"/> token for push notifications
		/// </summary>
		public bool Success { get; private set; }

		/// <summary>
		/// The push notification service id assigned to this device.  On Google Cloud Messaging a prefix "gcm:" will be prepended
		/// to distinguish it from a Windows Azure GCM notification id (which are not prefixed).  If push notifications are 
		/// not configured, available, or <see cref="Success"/> is false, this property will be null.
		/// </summary>
		public string NotificationToken { get; private set; }
	}
}
