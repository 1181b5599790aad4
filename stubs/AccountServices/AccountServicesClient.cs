// Stand-in for the accounts service's V1 client (stubs/AccountServices): a user's details and groups over HTTP; not the real library.
using System;
using Libronix.Utility;
using Libronix.Utility.Json;
using Libronix.Utility.Json.Web;
using Libronix.Utility.Net;
using Lorvinix.AccountServices.V1.Client.Dtos.Groups;
using Lorvinix.AccountServices.V1.Client.Dtos.Users;

namespace Lorvinix.AccountServices.V1.Client
{
    /// <summary>
    /// Requests go out with the settings' RequestSettings (its cookies, and its Authorization header when
    /// it has a creator); clientName is the user agent when those settings give none.
    /// </summary>
    public class AccountServicesClient
    {
        public AccountServicesClient(Uri baseUri, AccountServicesClientSettings settings, string clientName)
        {
            m_baseUri = baseUri ?? throw new ArgumentNullException(nameof(baseUri));
            m_settings = settings ?? throw new ArgumentNullException(nameof(settings));
            m_clientName = clientName;
        }

        public GetUserResponse GetUser(int userId)
        {
            return CreateRequest<GetUserResponse>("users/{userId}", new object[] { "userId", userId }).GetResponse();
        }

        /// <summary>
        /// One page of the groups matching the given filters; null filters are not sent and lists are
        /// sent comma-separated.
        /// </summary>
        public GetGroupsResponse GetGroups(int? userId, string[] userGroupTypeCodes, string exactName, string query, string[] userGroupTags, string tagsFilter,
            double? neLat, double? neLon, double? within, int? start, int? count, string[] userGroupFilters, string[] userGroupPrivacies, bool? isMember,
            string[] dataFilters, string sortKey, params string[] fields)
        {
            return CreateRequest<GetGroupsResponse>("groups", new object[]
            {
                "userId", userId,
                "userGroupTypeCodes", Join(userGroupTypeCodes),
                "exactName", exactName,
                "query", query,
                "userGroupTags", Join(userGroupTags),
                "tagsFilter", tagsFilter,
                "neLat", neLat,
                "neLon", neLon,
                "within", within,
                "start", start,
                "count", count,
                "userGroupFilters", Join(userGroupFilters),
                "userGroupPrivacies", Join(userGroupPrivacies),
                "isMember", isMember,
                "dataFilters", Join(dataFilters),
                "sortKey", sortKey,
                "fields", Join(fields),
            }).GetResponse();
        }

        private AutoWebServiceRequest<TResponse> CreateRequest<TResponse>(string relativeUriPattern, object[] parameters)
        {
            var requestSettings = (m_settings.RequestSettings ?? new WebServiceRequestSettings()).Clone();
            requestSettings.UserAgent ??= m_clientName;
            return new AutoWebServiceRequest<TResponse>(UriUtility.FromPattern(m_baseUri + relativeUriPattern, parameters))
            {
                Settings = requestSettings,
                JsonInputSettings = m_settings.JsonInputSettings,
            };
        }

        private static string Join(string[] values)
        {
            return values == null || values.Length == 0 ? null : string.Join(",", values);
        }

        private readonly Uri m_baseUri;
        private readonly AccountServicesClientSettings m_settings;
        private readonly string m_clientName;
    }

    /// <summary>
    /// The consumer and access pairs and the storefront are the caller's OAuth context; requests are
    /// signed by RequestSettings.AuthorizationHeaderCreator.
    /// </summary>
    public class AccountServicesClientSettings
    {
        public JsonInputSettings JsonInputSettings { get; set; }

        public WebServiceRequestSettings RequestSettings { get; set; }

        public string ConsumerToken { get; set; }

        public string ConsumerSecret { get; set; }

        public string AccessToken { get; set; }

        public string AccessSecret { get; set; }

        public string Storefront { get; set; }
    }

    public class GetUserResponse : LorvinixAuthenticationWebServiceResponse
    {
        public UserDto OK { get; set; }
    }

    public class GetGroupsResponse : LorvinixAuthenticationWebServiceResponse
    {
        public GroupCollectionDto OK { get; set; }
    }
}
