using Libronix.Utility.Net;
using Lorvinix.AccountServices.V1.Client;
using Lorvinix.AccountServices.V1.Client.Dtos.Users;

namespace Lorvinix.Mobile.Accounts
{
	public class AuthenticationManagerSettings
	{
		/// <summary>
		/// Gets or sets the consumer token.
		/// </summary>
		public string ConsumerToken { get; set; }

		/// <summary>
		/// Gets or sets the consumer secret.
		/// </summary>
		public string ConsumerSecret { get; set; }

		/// <summary>
		/// Gets or sets the name of the application.
		/// </summary>
		public string ApplicationName { get; set; }

		/// <summary>
		/// Gets or sets the platform.
		/// </summary>
		public string Platform { get; set; }

		/// <summary>
		/// Gets or sets the user agent string.
		/// </summary>
		public string UserAgent { get; set; }

		/// <summary>
		/// Get or sets the cookie manager.
		/// </summary>
		public CookieManager CookieManager { get; set; }
	}
}
