/*
 * Mutable pair of a token and registered app version; Empty is one shared instance with both
 * properties null.
 */
namespace Lorvinix.Mobile
{
	public sealed class NotificationTokenInfo
	{
		public string Token { get; set; }
		public string RegisteredAppVersion { get; set; }

		public static readonly NotificationTokenInfo Empty = new NotificationTokenInfo();
	}
}
