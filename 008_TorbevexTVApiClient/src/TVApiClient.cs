/*
 * Builds and sends requests to a TV catalog web service whose base URI and shared request settings
 * are given at construction. Each public method picks a path, any name/value pairs and, for POSTs,
 * a JSON body. It then gets an AutoWebServiceRequest from one of the CreateRequest overloads or
 * from CreateLongRequest and returns its GetResponseAsync task. Paths are joined to the base URI
 * by string concatenation, so the base must end with a slash. HttpMethod here is the private
 * nested enum, whose names are upper-cased to form the method string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Libronix.Utility;
using Libronix.Utility.Json.Web;
using Libronix.Utility.Net;

namespace Torbevex.TVApi.Client;

public sealed class TVApiClient
{
    /// <summary>
    /// Both arguments are required; a null throws ArgumentNullException here rather than at the
    /// first request.
    /// </summary>
    public TVApiClient(Uri baseUri, WebServiceRequestSettings requestSettings)
    {
        m_baseUri = baseUri ?? throw new ArgumentNullException(nameof(baseUri));
        m_requestSettings = requestSettings ?? throw new ArgumentNullException(nameof(requestSettings));
    }

    public Task<GetCategoriesResponseDto> GetCategoriesAsync(string[]? supportedItemKinds, string? parentId = null)
    {
        return CreateRequest<GetCategoriesResponseDto>(HttpMethod.Get, relativeUriPattern: "categories",
            "supportedItemKinds", supportedItemKinds is null ? null : StringUtility.Join(supportedItemKinds, ","),
            "parentId", parentId)
            .GetResponseAsync();
    }

    /// <summary>
    /// Sends GET items with a fixed limit of 300; a null categoryId, parentId or fields is still
    /// added as a pair with a null value rather than left out.
    /// </summary>
    public Task<GetItemsResponseDto> GetItemsAsync(string? categoryId, IReadOnlyCollection<string>? fields, string? parentId = null, LicensedOptions licensedOptions = LicensedOptions.DontInclude)
    {
        // Only LicensedOptions.Include, also named All, gives "true"; DontInclude, LicensedOnly
        // and any other value, such as a cast 3, give "false".
        var showUnlicensed = licensedOptions == LicensedOptions.Include ? "true" : "false";
        return CreateRequest<GetItemsResponseDto>(HttpMethod.Get, relativeUriPattern: "items",
            "categoryId", categoryId,
            "parentId", parentId,
            "showUnlicensed", showUnlicensed,
            "limit", "300",
            "fields", fields is null ? null : StringUtility.Join(fields, ","))
            .GetResponseAsync();
    }

    /// <summary>
    /// Sends the ids and fields in a JSON body to items/selectmany instead of in the URI;
    /// showUnlicensed goes as the string "true" or "false", as in the other overload.
    /// </summary>
    public Task<GetItemsResponseDto> GetItemsAsync(IReadOnlyCollection<string> itemIds, IReadOnlyCollection<string>? fields, bool showUnlicensed = false)
    {
        var message = new ItemsSelectManyRequestDto
        {
            Items = itemIds,
            ShowUnlicensed = showUnlicensed ? "true" : "false",
            Fields = fields,
        };
        return CreateRequest<GetItemsResponseDto>(HttpMethod.Post, relativeUri: "items/selectmany")
            .WithJsonContent(message)
            .GetResponseAsync();
    }

    /// <summary>
    /// Builds the pair list step by step, so page and categoryId are added only when given, unlike
    /// the other methods, which pass null values through. For example, query "news" with page token
    /// "p2" and no category gives the list q, news, limit, 100, page, p2, which is three pairs.
    /// </summary>
    public Task<GetItemsResponseDto> GetItemsBySearchQueryAsync(string query, string? pageToken, string? parentCategoryId = null)
    {
        var uriParameters = new List<string>();
        uriParameters.Add("q");
        uriParameters.Add(query);
        uriParameters.Add("limit");
        uriParameters.Add("100");

        if (pageToken is not null)
        {
            uriParameters.Add("page");
            uriParameters.Add(pageToken);
        }

        if (parentCategoryId is not null)
        {
            uriParameters.Add("categoryId");
            uriParameters.Add(parentCategoryId);
        }

        // The string[] from ToArray is passed as the params object[] itself through array
        // covariance, not wrapped as one element, so CreateRequest reads the name/value pairs in
        // order.
        return CreateRequest<GetItemsResponseDto>(HttpMethod.Get, relativeUriPattern: "items/search", uriParameters.ToArray())
            .GetResponseAsync();
    }

    public Task<GetItemFormatsResponseDto> GetItemFormatsAsync(string itemId)
    {
        // The pair name itemId matches the {itemId} placeholder in the pattern; GetItemAsync and
        // the progress and rating calls use the same pair.
        return CreateRequest<GetItemFormatsResponseDto>(HttpMethod.Get, relativeUriPattern: "items/{itemId}/formats",
            "itemId", itemId)
            .GetResponseAsync();
    }

    public Task<GetItemResponseDto> GetItemAsync(string itemId, IReadOnlyCollection<string>? fields, bool showUnlicensed = false)
    {
        return CreateRequest<GetItemResponseDto>(HttpMethod.Get, relativeUriPattern: "items/{itemId}",
            "itemId", itemId,
            "showUnlicensed", showUnlicensed ? "true" : "false",
            "fields", fields is null ? null : StringUtility.Join(fields, ","))
            .GetResponseAsync();
    }

    public Task<VerifyPurchaseResponseDto> VerifyPurchase(string productToken)
    {
        // Uses CreateLongRequest for its five-minute timeout; the token is posted in an anonymous
        // JSON body with one ProductToken property.
        return CreateLongRequest<VerifyPurchaseResponseDto>(HttpMethod.Post, relativeUriPattern: "verifyPurchase")
            .WithJsonContent(new { ProductToken = productToken })
            .GetResponseAsync();
    }

    /// <summary>
    /// Posts the progress together with an optional category id; a null categoryParentId is still a
    /// member of the anonymous body object.
    /// </summary>
    public Task<UpdateProgressResponse> SetProgressAsync(string itemId, ProgressDto progress, string? categoryParentId = null)
    {
        return CreateRequest<UpdateProgressResponse>(HttpMethod.Post, relativeUriPattern: "items/{itemId}/progress",
            "itemId", itemId)
            .WithJsonContent(new { Progress = progress, CategoryId = categoryParentId })
            .GetResponseAsync();
    }

    public Task<UpdateRatingResponse> SetRatingAsync(string itemId, int rating, bool shareToTorbevex)
    {
        return CreateRequest<UpdateRatingResponse>(HttpMethod.Post, relativeUriPattern: "items/{itemId}/rating",
            "itemId", itemId)
            .WithJsonContent(new { Rating = rating, ShareToTorbevex = shareToTorbevex })
            .GetResponseAsync();
    }

    /// <summary>
    /// Adds one item, sent under the plural pair name itemIds; RemoveWatchlistItemAsync has the
    /// same shape on watchlist/remove.
    /// </summary>
    public Task<WatchlistItemsResponseDto> AddWatchlistItemAsync(string itemId)
    {
        return CreateRequest<WatchlistItemsResponseDto>(HttpMethod.Post, relativeUriPattern: "watchlist/add",
            "itemIds", itemId)
            .GetResponseAsync();
    }

    public Task<WatchlistItemsResponseDto> GetWatchlistItemsAsync()
    {
        return CreateRequest<WatchlistItemsResponseDto>(HttpMethod.Get, relativeUri: "watchlist")
            .GetResponseAsync();
    }

    public Task<WatchlistItemsResponseDto> RemoveWatchlistItemAsync(string itemId)
    {
        return CreateRequest<WatchlistItemsResponseDto>(HttpMethod.Post, relativeUriPattern: "watchlist/remove",
            "itemIds", itemId)
            .GetResponseAsync();
    }

    public Task<GetSubscriptionsResponseDto> GetSubscriptionsAsync()
    {
        return CreateRequest<GetSubscriptionsResponseDto>(HttpMethod.Get, relativeUri: "subscriptions")
            .GetResponseAsync();
    }

    public Task<QuickBuyResponseDto> QuickBuy(string skuId, string storefront, string productToken)
    {
        return CreateRequest<QuickBuyResponseDto>(HttpMethod.Post, relativeUri: "quickbuy")
            .WithJsonContent(new { Storefront = storefront, SkuId = skuId, ProductToken = productToken })
            .GetResponseAsync();
    }

    /// <summary>
    /// Handles fixed paths without placeholders. The relative path is appended to the base URI text
    /// and parsed, so a malformed result throws UriFormatException straight from the public method,
    /// because those methods are not async.
    /// </summary>
    private AutoWebServiceRequest<TResponse> CreateRequest<TResponse>(HttpMethod httpMethod, string relativeUri)
    {
        return DoCreateRequest<TResponse>(httpMethod, new Uri(m_baseUri + relativeUri));
    }

    /// <summary>
    /// Turns the flat list name1, value1, name2, value2 into key/value pairs and lets
    /// UriUtility.FromPattern build the URI from the base, the pattern and the pairs. Callers pick
    /// this overload by naming relativeUriPattern, even when they pass no pairs.
    /// </summary>
    private AutoWebServiceRequest<TResponse> CreateRequest<TResponse>(HttpMethod httpMethod, string relativeUriPattern, params object[] uriParameters)
    {
        // An odd count, such as three elements, leaves a name without a value and throws
        // ArgumentException before any request is built.
        if ((uriParameters.Length % 2) != 0)
            throw new ArgumentException("Parameters must be in pairs", nameof(uriParameters));
        var parameters = new List<KeyValuePair<string, object>>();
        for (int index = 0; index < uriParameters.Length; index += 2)
            parameters.Add(new KeyValuePair<string, object>((string) uriParameters[index], uriParameters[index + 1]));

        return DoCreateRequest<TResponse>(httpMethod, UriUtility.FromPattern(m_baseUri + relativeUriPattern, parameters));
    }

    /// <summary>
    /// Every request built here uses the same shared settings object and a new JsonInputSettings
    /// with IgnoresExtraProperties set; the enum name is upper-cased, so Post becomes "POST".
    /// </summary>
    private AutoWebServiceRequest<TResponse> DoCreateRequest<TResponse>(HttpMethod httpMethod, Uri uri)
    {
        var methodName = httpMethod.ToString().ToUpperInvariant();
        var request = new AutoWebServiceRequest<TResponse>(uri)
        {
            Settings = m_requestSettings,
            JsonInputSettings = new Libronix.Utility.Json.JsonInputSettings { IgnoresExtraProperties = true },
            Method = methodName
        };
        return request;
    }

    /// <summary>
    /// Builds a request like the pattern overload but with no pairs and a five-minute default
    /// timeout; within this class only VerifyPurchase calls it.
    /// </summary>
    private AutoWebServiceRequest<TResponse> CreateLongRequest<TResponse>(HttpMethod httpMethod, string relativeUriPattern)
    {
        var uri = UriUtility.FromPattern(m_baseUri + relativeUriPattern, new string[0]);
        var methodName = httpMethod.ToString().ToUpperInvariant();
        // The timeout is set on the clone, not on m_requestSettings, which every other request
        // from this client uses.
        var longTimeSettings = m_requestSettings.Clone();
        longTimeSettings.DefaultTimeout = TimeSpan.FromMinutes(5.0);
        var request = new AutoWebServiceRequest<TResponse>(uri)
        {
            Settings = longTimeSettings,
            JsonInputSettings = new Libronix.Utility.Json.JsonInputSettings { IgnoresExtraProperties = true },
            Method = methodName
        };

        return request;
    }

    private readonly Uri m_baseUri;
    private readonly WebServiceRequestSettings m_requestSettings;

    /// <summary>
    /// The HttpMethod parameters in this class refer to this enum; only Get and Post are used by
    /// the methods here.
    /// </summary>
    private enum HttpMethod
    {
        Get,
        Post,
#pragma warning disable CA1720 // Identifier contains type name
        Put,
#pragma warning restore CA1720 // Identifier contains type name
        Delete,
    }
}

/// <summary>
/// A flags enum in which LicensedOnly equals DontInclude (0) and All equals Include (1);
/// GetItemsAsync checks only for equality with Include.
/// </summary>
[Flags]
public enum LicensedOptions
{
    DontInclude = 0,
    Include = 1,
    LicensedOnly = DontInclude,
    All = Include,
}
