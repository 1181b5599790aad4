/*
 * Builds clients for the account, device and touch-point services that share cookie handling, user
 * agent and OAuth signing. Each client gets AuthorizationHeaderCreator, which asks the credentials
 * provider on every request. A client built before the credentials change therefore signs later
 * requests with whatever the provider returns at that time. Base addresses are looked up from
 * configuration by key each time a client is built.
 */
using System;
using Libronix.Utility;
using Libronix.Utility.Json;
using Libronix.Utility.Net;
using Libronix.Utility.OAuth;
using Lorvinix.AccountServices.V1.Client;
using Lorvinix.DeviceServices.Client;
using Lorvinix.TouchPoints.V2.Client;

namespace Lorvinix.Mobile.Accounts
{
    public sealed class ServiceClientFactory
    {
        private readonly CookieManager m_cookieManager;
        private readonly Func<OAuthCredentials> m_oauthCredentialsProvider;
        private readonly string m_userAgent;
        /// <summary>
        /// Optional and null unless given; it is passed only to the account services client.
        /// </summary>
        private readonly string m_storefront;

        public ServiceClientFactory(CookieManager cookieManager, Func<OAuthCredentials> oauthCredentialsProvider, string userAgent, string storefront = null)
        {
            m_cookieManager = cookieManager;
            m_oauthCredentialsProvider = oauthCredentialsProvider;
            m_userAgent = userAgent;
            m_storefront = storefront;
        }

        public Uri AccountServicesBaseUri
		{
			// Looked up on every access rather than cached.
			get { return ServiceEndpointUtility.GetConfigurationUri("AccountServicesBaseUri"); }
		}

        public Uri DeviceServicesBaseUri
        {
            get { return ServiceEndpointUtility.GetConfigurationUri("DeviceServicesBaseUri"); }
        }

        public Uri TouchPointsBaseUri
        {
            get { return ServiceEndpointUtility.GetConfigurationUri("TouchPointsBaseUri"); }
        }
        
        public AccountServicesClient CreateAccountServicesClient()
        {
            // Credentials are read once here; as in AuthorizationHeaderCreator, a provider that
            // returns null leaves the client without them.
            var credentials = m_oauthCredentialsProvider();
            // Extra JSON properties in responses are ignored rather than rejected.
            var settings = new AccountServicesClientSettings()
            {
                JsonInputSettings = new JsonInputSettings()
                {
                    IgnoresExtraProperties = true
                },
                RequestSettings = new WebServiceRequestSettings()
				    {
					    AuthorizationHeaderCreator = AuthorizationHeaderCreator,
					    CookieManager = m_cookieManager,
					    UserAgent = m_userAgent,
				    },
                ConsumerToken = credentials?.ConsumerToken,
                ConsumerSecret = credentials?.ConsumerSecret,
                AccessToken = credentials?.AccessToken,
                AccessSecret = credentials?.AccessSecret,
                Storefront = m_storefront
            };

            return new AccountServicesClient(AccountServicesBaseUri, settings, "AccountServiceClient/2.0");
        }

        public DeviceServicesClient CreateDeviceServicesClient()
        {
            // Unlike the account client, only the per-request header carries credentials here; no
            // tokens go into these settings.
            var settings = new DeviceServicesClientSettings()
            {
                RequestSettings = new WebServiceRequestSettings()
                {
                    AuthorizationHeaderCreator = AuthorizationHeaderCreator,
                    CookieManager = m_cookieManager,
                    UserAgent = m_userAgent,
                },
            };

            return new DeviceServicesClient(DeviceServicesBaseUri, settings);
        }
        
        public TouchPointsLogV2Client CreateTouchPointsClient()
        {
            var settings = new WebServiceRequestSettings()
            {
                AuthorizationHeaderCreator = AuthorizationHeaderCreator,
                CookieManager = m_cookieManager,
                UserAgent = m_userAgent,
            };

            return new TouchPointsLogV2Client(TouchPointsBaseUri, settings);
        }

        string AuthorizationHeaderCreator(WebServiceRequestInfo request)
        {
            var credentials = m_oauthCredentialsProvider();
            if (credentials != null)
            {
                // Signs the request's URI and method with HMAC-SHA1 using both token/secret pairs,
                // producing an OAuth authorization header value.
                return OAuthUtility.CreateHmacSha1AuthorizationHeaderValue(request.Uri, request.Method,
                    credentials.ConsumerToken, credentials.ConsumerSecret, credentials.AccessToken, credentials.AccessSecret);
            }
            else
            {
                // When the provider has no credentials, no header value is produced.
                return null;
            }
        }
    }
}
