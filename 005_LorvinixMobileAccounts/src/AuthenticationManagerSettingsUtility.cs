/*
 * Builds the web service clients that AuthenticationManager uses, as extension methods on its
 * settings. Both clients share the settings' cookie manager and user agent and ignore extra JSON
 * properties. Because the cookie manager is shared, AuthenticationManager can read the .ASPXAUTH
 * cookie from it after a sign-in. Each call looks up its base URI again from the configured
 * service endpoints.
 */
using Libronix.Utility.Json;
using Libronix.Utility.Net;
using Lorvinix.AccountServices.OAuth.Client.Client;
using Lorvinix.AccountServices.V1.Client;
using Lorvinix.AccountServices.V1.Client.Dtos.Users;

namespace Lorvinix.Mobile.Accounts
{
	public static class AuthenticationManagerSettingsUtility
	{
		public static AccountServicesClient CreateAccountServicesClient(this AuthenticationManagerSettings settings)
		{
			var accountServicesClientSettings = new AccountServicesClientSettings
			{
				JsonInputSettings = new JsonInputSettings { IgnoresExtraProperties = true },
				RequestSettings = new WebServiceRequestSettings
				{
					CookieManager = settings.CookieManager,
					UserAgent = settings.UserAgent,
				},
			};

			//Get the base URI from the configured service endpoints.
			var accountsServiceBaseUri = ServiceEndpointUtility.GetConfigurationUri("AccountServicesBaseUri");

			//Pass in the base address
			return new AccountServicesClient(accountsServiceBaseUri, accountServicesClientSettings, "AccountServiceClient/2.0");
		}

		public static OAuthClient CreateOAuthClient(this AuthenticationManagerSettings settings)
		{
			var oauthClientSettings = new OAuthClientSettings
			{
				JsonInputSettings = new JsonInputSettings { IgnoresExtraProperties = true },
				RequestSettings = new WebServiceRequestSettings
				{
					CookieManager = settings.CookieManager,
					UserAgent = settings.UserAgent,
				},
			};

			//Get the base URI from the configured service endpoints.
			var authBasedUri = ServiceEndpointUtility.GetConfigurationUri("AuthServicesBaseUri");

			// Only the consumer token and secret are supplied here; the caller sets any access
			// credentials on the client afterwards.
			return new OAuthClient(oauthClientSettings, authBasedUri, settings.ConsumerToken, settings.ConsumerSecret);
		}
	}
}
