using Lorvinix.Mobile;
using Lorvinix.Mobile.Accounts;

namespace Torbevex.TVApp.Core
{
	/// <summary>
	/// Single shared instance, registered in IoC as both ApplicationInfo and
	/// AccountsApplicationInfo.
	/// </summary>
	public sealed class ProductConfiguration : AccountsApplicationInfo
	{
		/// <summary>
		/// Created eagerly, so every resolve returns the same object.
		/// </summary>
		private static readonly ProductConfiguration s_instance = new ProductConfiguration();

		public static ProductConfiguration Instance
		{
			get
			{
				return s_instance;
			}
		}

		/// <summary>
		/// Private constructor, so Instance is the only way to get a ProductConfiguration.
		/// </summary>
		private ProductConfiguration()
			: base(
				productId:"TorbevexTV",
				supportsTermsOfUse: false,
				justLoggedOutConsumerInfo: new ConsumerInfo(
					consumerToken: "JUST_LOGGED_OUT_CONSUMER_TOKEN",
					consumerSecret: "JUST_LOGGED_OUT_CONSUMER_SECRET"),
				activateConsumerInfo: new ConsumerInfo(
					consumerToken: "ACTIVATE_CONSUMER_TOKEN",
					consumerSecret: "ACTIVATE_CONSUMER_SECRET"),
				supportBaseUrl: null)
		{
		}

		public string GoogleAnalyticsTrackingId { get; } = "GOOGLE_ANALYTICS_TRACKING_ID";
		public string CastReceiverAppId { get; } = "CAST_RECEIVER_APP_ID";
	}
}
