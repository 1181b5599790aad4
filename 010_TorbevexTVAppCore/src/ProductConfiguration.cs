/*
 * Supplies one shared product configuration. A private constructor passes the application name,
 * remote-notification support and two consumer token/secret pairs to the accounts base class, and
 * the class also exposes the analytics tracking id and the cast receiver id.
 */
using Lorvinix.Mobile;
using Lorvinix.Mobile.Accounts;

namespace Torbevex.TVApp.Core
{
	public sealed class ProductConfiguration : AccountsApplicationInfo
	{
		/// <summary>
		/// Created eagerly. AppModel registers this one instance as both ApplicationInfo and
		/// AccountsApplicationInfo.
		/// </summary>
		private static readonly ProductConfiguration s_instance = new ProductConfiguration();

		public static ProductConfiguration Instance
		{
			get
			{
				return s_instance;
			}
		}

		private ProductConfiguration()
			: base(
				applicationName:"TorbevexTV",
				supportsRemoteNotification: true,
				secureConsumerInfo: new ConsumerInfo(
					token: "JUST_LOGGED_OUT_CONSUMER_TOKEN",
					secret: "JUST_LOGGED_OUT_CONSUMER_SECRET"),
				testConsumerInfo: new ConsumerInfo(
					token: "ACTIVATE_CONSUMER_TOKEN",
					secret: "ACTIVATE_CONSUMER_SECRET"),
				storefront: null)
		{
		}

		public string GoogleAnalyticsTrackingId { get; } = "GOOGLE_ANALYTICS_TRACKING_ID";
		public string CastReceiverAppId { get; } = "CAST_RECEIVER_APP_ID";
	}
}
