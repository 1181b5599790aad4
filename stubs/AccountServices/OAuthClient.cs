// Stand-in for the accounts service's OAuth client (stubs/AccountServices): sign-in, registration and the TV's code sign-in over HTTP; not the real library.
using System;
using Libronix.Utility;
using Libronix.Utility.Json;
using Libronix.Utility.Json.Web;
using Libronix.Utility.Net;
using Libronix.Utility.OAuth;
using Lorvinix.AccountServices.OAuth.Client.Dtos;
using UserCreationProperties = Lorvinix.AccountServices.V1.Client.Dtos.Users.UserCreationProperties;

namespace Lorvinix.AccountServices.OAuth.Client.Client
{
    /// <summary>
    /// Every call is synchronous and signed with OAuth 1.0: the consumer pair, plus the access pair once
    /// SetAccessCredentials was called. Failures to get an answer throw WebServiceException.
    /// </summary>
    public class OAuthClient
    {
        public OAuthClient(OAuthClientSettings settings, Uri baseUri, string consumerToken, string consumerSecret)
        {
            m_settings = settings ?? throw new ArgumentNullException(nameof(settings));
            m_baseUri = baseUri ?? throw new ArgumentNullException(nameof(baseUri));
            m_consumerToken = consumerToken;
            m_consumerSecret = consumerSecret;
        }

        public void SetAccessCredentials(string accessToken, string accessSecret)
        {
            m_accessToken = accessToken;
            m_accessSecret = accessSecret;
        }

        /// <summary>
        /// OK holds the user's credentials; it is null when the email or password is wrong.
        /// </summary>
        public SignInUserResponse SignInUser(UserDto user)
        {
            return CreateRequest<SignInUserResponse>("signin", null).WithPostMethod().WithJsonContent(new { user.Email, user.Password }).GetResponse();
        }

        public CreateUserResponse CreateUser(UserDto user, UserCreationProperties properties)
        {
            return CreateRequest<CreateUserResponse>("users", null).WithPostMethod().WithJsonContent(new { User = user, Properties = properties }).GetResponse();
        }

        /// <summary>
        /// OK.UserId is -1 when the access credentials are not (or no longer) valid.
        /// </summary>
        public GetCurrentUserResponse GetCurrentUser()
        {
            return CreateRequest<GetCurrentUserResponse>("users/me", null).GetResponse();
        }

        /// <summary>
        /// OK.Key is the short code the TV shows, to be entered on another device.
        /// </summary>
        public CreateIndirectAuthenticationKeyResponse CreateIndirectAuthenticationKey()
        {
            return CreateRequest<CreateIndirectAuthenticationKeyResponse>("indirectkeys", null).WithPostMethod().GetResponse();
        }

        /// <summary>
        /// Ok.UserAccessCredentials is null until the code has been entered elsewhere; Ok.IsKeyExpired
        /// tells that it never will be.
        /// </summary>
        public GetAccessCredentialsForIndirectAuthenticationKeyResponse GetAccessCredentialsForIndirectAuthenticationKey(string key)
        {
            return CreateRequest<GetAccessCredentialsForIndirectAuthenticationKeyResponse>("indirectkeys/{key}", new { key }).GetResponse();
        }

        /// <summary>
        /// The settings' cookie manager and user agent are kept; the Authorization header is this
        /// client's own signature.
        /// </summary>
        private AutoWebServiceRequest<TResponse> CreateRequest<TResponse>(string relativeUriPattern, object parameters)
        {
            var requestSettings = (m_settings.RequestSettings ?? new WebServiceRequestSettings()).Clone();
            requestSettings.AuthorizationHeaderCreator = info => OAuthUtility.CreateHmacSha1AuthorizationHeaderValue(info.Uri, info.Method,
                m_consumerToken, m_consumerSecret, m_accessToken, m_accessSecret);
            return new AutoWebServiceRequest<TResponse>(UriUtility.FromPattern(m_baseUri + relativeUriPattern, parameters))
            {
                Settings = requestSettings,
                JsonInputSettings = m_settings.JsonInputSettings,
            };
        }

        private readonly OAuthClientSettings m_settings;
        private readonly Uri m_baseUri;
        private readonly string m_consumerToken;
        private readonly string m_consumerSecret;
        private string m_accessToken;
        private string m_accessSecret;
    }

    public class OAuthClientSettings
    {
        public JsonInputSettings JsonInputSettings { get; set; }

        public WebServiceRequestSettings RequestSettings { get; set; }
    }

    public class SignInUserResponse : LorvinixAuthenticationWebServiceResponse
    {
        public UserAccessCredentialsDto OK { get; set; }
    }

    public class CreateUserResponse : LorvinixAuthenticationWebServiceResponse
    {
        public UserAccessCredentialsDto OK { get; set; }
    }

    public class GetCurrentUserResponse : LorvinixAuthenticationWebServiceResponse
    {
        public CurrentUserDto OK { get; set; }
    }

    public class CurrentUserDto
    {
        public int UserId { get; set; }
    }

    public class CreateIndirectAuthenticationKeyResponse : LorvinixAuthenticationWebServiceResponse
    {
        public IndirectAuthenticationKeyDto OK { get; set; }
    }

    public class GetAccessCredentialsForIndirectAuthenticationKeyResponse : LorvinixAuthenticationWebServiceResponse
    {
        public IndirectAuthenticationResultDto Ok { get; set; }
    }
}
