// Stand-in for the TV API and the commerce service (stubs/Services): the catalogue of Data/catalogue.json plus each user's watchlist, ratings, progress, subscriptions and purchases in memory; not the real service.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Services
{
    public sealed class TvApi
    {
        public TvApi(Catalogue catalogue, Accounts accounts)
        {
            m_catalogue = catalogue;
            m_accounts = accounts;
            m_items = catalogue.Items.ToDictionary(x => x.Id);
            foreach (var item in catalogue.Items.Where(x => x.SubItems != null))
            {
                foreach (var subItemId in item.SubItems)
                    m_parents[subItemId] = item.Id;
            }
        }

        public void Map(IEndpointRouteBuilder api, IEndpointRouteBuilder commerce, IEndpointRouteBuilder testing, IEndpointRouteBuilder media)
        {
            api.MapGet("categories", GetCategories);
            api.MapGet("items", GetItems);
            api.MapPost("items/selectmany", SelectItems);
            api.MapGet("items/search", Search);
            api.MapGet("items/{itemId}", GetItem);
            api.MapGet("items/{itemId}/formats", GetFormats);
            api.MapPost("items/{itemId}/progress", SetProgress);
            api.MapPost("items/{itemId}/rating", SetRating);
            api.MapGet("watchlist", GetWatchlist);
            api.MapPost("watchlist/add", AddToWatchlist);
            api.MapPost("watchlist/remove", RemoveFromWatchlist);
            api.MapGet("subscriptions", GetSubscriptions);
            api.MapPost("quickbuy", QuickBuy);
            api.MapPost("verifyPurchase", VerifyPurchase);
            // Billing is not rebuilt: a store receipt is never taken as paid.
            commerce.MapPost("processappstorereceipt", () => Error(StatusCodes.Status402PaymentRequired, "The receipt was not verified."));
            // Only tests call this: it gives a user a subscription or a store item as if billing had been paid.
            testing.MapPost("grants", Grant);
            // Only tests call this: a user's ratings and whether each was shared.
            testing.MapGet("ratings", GetRatingsOf);
            media.MapGet("{**name}", GetMedia);
        }

        /// <summary>
        /// Categories under parentId (top level when null) that hold items of the given kinds.
        /// </summary>
        private IResult GetCategories(string supportedItemKinds, string parentId)
        {
            var kinds = (supportedItemKinds ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            var categories = m_catalogue.Categories
                .Where(x => x.ParentId == parentId && x.Items.Any(id => kinds.Length == 0 || kinds.Contains(m_items[id].Kind, StringComparer.OrdinalIgnoreCase)))
                .Select(x => new { x.Id, x.Title })
                .ToList();
            return Results.Json(categories);
        }

        /// <summary>
        /// Items of a category, or of the pseudo-categories "watchlist" and "recent" (the caller's own;
        /// not found when anonymous) and "store" (items sold by SKU).
        /// </summary>
        private IResult GetItems(string categoryId, string parentId, string showUnlicensed, int? limit, string page, string fields, HttpRequest request)
        {
            var userId = m_accounts.GetUserId(request);
            lock (m_lock)
            {
                var viewer = GetViewer(userId);
                IEnumerable<string> itemIds;
                if (categoryId == "watchlist" || categoryId == "recent")
                {
                    if (viewer == null)
                        return Results.NotFound();
                    itemIds = categoryId == "watchlist" ? viewer.Watchlist : GetRecent(viewer);
                }
                else if (categoryId == "store")
                {
                    itemIds = m_catalogue.Items.Where(x => x.License == c_store).Select(x => x.Id);
                }
                else
                {
                    var category = m_catalogue.Categories.FirstOrDefault(x => x.Id == categoryId);
                    if (category == null)
                        return Results.NotFound();
                    itemIds = category.Items;
                }

                var items = itemIds.Select(id => m_items[id]).Where(x => IsShown(x, showUnlicensed, parentId));
                return Page(items, limit, page, x => Render(x, viewer, ParseFields(fields), request));
            }
        }

        /// <summary>
        /// The requested items in the requested order; unknown ids are left out.
        /// </summary>
        private IResult SelectItems(SelectManyRequest body, HttpRequest request)
        {
            var userId = m_accounts.GetUserId(request);
            lock (m_lock)
            {
                var viewer = GetViewer(userId);
                var fields = body.Fields == null ? null : ParseFields(string.Join(",", body.Fields));
                var items = (body.Items ?? new List<string>())
                    .Where(m_items.ContainsKey)
                    .Select(id => m_items[id])
                    .Where(x => IsShown(x, body.ShowUnlicensed, null))
                    .Select(x => Render(x, viewer, fields, request))
                    .ToList();
                return Results.Json(new { Items = items });
            }
        }

        /// <summary>
        /// Titles and descriptions containing q, among the items that are not episodes, within
        /// categoryId and its child categories when given; at most c_searchPageSize a page, whatever limit asks.
        /// </summary>
        private IResult Search(string q, int? limit, string page, string categoryId, HttpRequest request)
        {
            if (string.IsNullOrWhiteSpace(q))
                return Error(StatusCodes.Status400BadRequest, "A query is required.");
            var userId = m_accounts.GetUserId(request);
            lock (m_lock)
            {
                var viewer = GetViewer(userId);
                var items = m_catalogue.Items
                    .Where(x => !m_parents.ContainsKey(x.Id) && IsShown(x, null, categoryId))
                    .Where(x => Contains(x.Title, q.Trim()) || Contains(x.Description, q.Trim()));
                return Page(items, Math.Min(limit ?? c_searchPageSize, c_searchPageSize), page, x => Render(x, viewer, null, request));
            }
        }

        private IResult GetItem(string itemId, string showUnlicensed, string fields, HttpRequest request)
        {
            var userId = m_accounts.GetUserId(request);
            lock (m_lock)
            {
                if (!m_items.TryGetValue(itemId, out var item) || !IsShown(item, showUnlicensed, null))
                    return Results.NotFound();
                return Results.Json(Render(item, GetViewer(userId), ParseFields(fields), request));
            }
        }

        /// <summary>
        /// The stream is given only where the caller may watch: Free items to anyone, Plus items with a
        /// PLUS subscription, store items once owned.
        /// </summary>
        private IResult GetFormats(string itemId, HttpRequest request)
        {
            var userId = m_accounts.GetUserId(request);
            lock (m_lock)
            {
                if (!m_items.TryGetValue(itemId, out var item) || item.Stream == null)
                    return Results.NotFound();
                var viewer = GetViewer(userId);
                var canWatch = item.License switch
                {
                    "Free" => true,
                    "Plus" => viewer != null && viewer.Subscriptions.Contains(c_plus),
                    c_store => viewer != null && viewer.Owned.Contains(item.Id),
                    _ => false,
                };
                if (!canWatch)
                    return Error(StatusCodes.Status403Forbidden, "This item needs a license the caller does not have.");
                return Results.Json(new { Formats = new[] { new { Url = Absolute(request, item.Stream.Url), item.Stream.Type } } });
            }
        }

        private IResult SetProgress(string itemId, ProgressRequest body, HttpRequest request)
        {
            var userId = m_accounts.GetUserId(request);
            lock (m_lock)
            {
                if (userId == null)
                    return Results.Unauthorized();
                if (!m_items.ContainsKey(itemId))
                    return Results.NotFound();
                if (body.Progress == null)
                    return Error(StatusCodes.Status400BadRequest, "Progress is required.");
                GetViewer(userId).Progress[itemId] = new ProgressEntry { Progress = body.Progress, Order = ++m_progressCount };
                return Results.NoContent();
            }
        }

        private IResult SetRating(string itemId, RatingRequest body, HttpRequest request)
        {
            var userId = m_accounts.GetUserId(request);
            lock (m_lock)
            {
                if (userId == null)
                    return Results.Unauthorized();
                if (!m_items.ContainsKey(itemId))
                    return Results.NotFound();
                if (body.Rating < 1 || body.Rating > 5)
                    return Error(StatusCodes.Status400BadRequest, "A rating is from 1 to 5.");
                var viewer = GetViewer(userId);
                viewer.Ratings[itemId] = body.Rating;
                if (body.ShareToTorbevex)
                    viewer.SharedRatings.Add(itemId);
                else
                    viewer.SharedRatings.Remove(itemId);
                return Results.StatusCode(StatusCodes.Status202Accepted);
            }
        }

        private IResult GetWatchlist(HttpRequest request)
        {
            return ChangeWatchlist(null, request, (list, id) => { });
        }

        private IResult AddToWatchlist(string itemIds, HttpRequest request)
        {
            return ChangeWatchlist(itemIds, request, (list, id) =>
            {
                if (!list.Contains(id))
                    list.Add(id);
            });
        }

        private IResult RemoveFromWatchlist(string itemIds, HttpRequest request)
        {
            return ChangeWatchlist(itemIds, request, (list, id) => list.Remove(id));
        }

        /// <summary>
        /// Applies change to each of the comma-separated item ids and answers with the whole watchlist.
        /// </summary>
        private IResult ChangeWatchlist(string itemIds, HttpRequest request, Action<List<string>, string> change)
        {
            var userId = m_accounts.GetUserId(request);
            lock (m_lock)
            {
                if (userId == null)
                    return Results.Unauthorized();
                var ids = (itemIds ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                if (ids.Any(id => !m_items.ContainsKey(id)))
                    return Results.NotFound();
                var viewer = GetViewer(userId);
                foreach (var id in ids)
                    change(viewer.Watchlist, id);
                return Results.Json(new { ItemIds = viewer.Watchlist.ToList() });
            }
        }

        private IResult GetSubscriptions(HttpRequest request)
        {
            var userId = m_accounts.GetUserId(request);
            lock (m_lock)
            {
                if (userId == null)
                    return Results.Unauthorized();
                return Results.Json(new { Subscriptions = GetViewer(userId).Subscriptions.Order(StringComparer.Ordinal).ToList() });
            }
        }

        /// <summary>
        /// Billing is not rebuilt: a purchase succeeds only for an item a test has granted the user.
        /// </summary>
        private IResult QuickBuy(QuickBuyRequest body, HttpRequest request)
        {
            var userId = m_accounts.GetUserId(request);
            lock (m_lock)
            {
                if (userId == null)
                    return Results.Unauthorized();
                var item = m_catalogue.Items.FirstOrDefault(x => x.License == c_store && x.SkuId == body.SkuId);
                if (item == null)
                    return Results.Json(new { PurchaseSuccess = false, Error = "The product is unknown." });
                if (!GetViewer(userId).Owned.Contains(item.Id))
                    return Results.Json(new { PurchaseSuccess = false, Error = "The payment was not completed." });
                var line = new { Sku = new { item.SkuId, Name = item.Title } };
                return Results.Json(new { PurchaseSuccess = true, Order = new { Lines = new[] { line } } });
            }
        }

        private IResult VerifyPurchase(VerifyPurchaseRequest body, HttpRequest request)
        {
            var userId = m_accounts.GetUserId(request);
            lock (m_lock)
            {
                if (userId == null)
                    return Results.Unauthorized();
                var item = m_catalogue.Items.FirstOrDefault(x => x.License == c_store && x.ProductToken == body.ProductToken);
                return Results.Json(new { Success = item != null && GetViewer(userId).Owned.Contains(item.Id) });
            }
        }

        private IResult GetRatingsOf(string email)
        {
            var userId = m_accounts.FindUserId(email);
            lock (m_lock)
            {
                if (userId == null)
                    return Error(StatusCodes.Status404NotFound, "No user has this email.");
                var viewer = GetViewer(userId);
                return Results.Json(viewer.Ratings.Select(x => new { ItemId = x.Key, Rating = x.Value, Shared = viewer.SharedRatings.Contains(x.Key) }).ToList());
            }
        }

        private IResult Grant(GrantRequest body)
        {
            var userId = m_accounts.FindUserId(body.Email);
            lock (m_lock)
            {
                if (userId == null)
                    return Error(StatusCodes.Status404NotFound, "No user has this email.");
                if (body.Subscription == null && body.ItemId == null)
                    return Error(StatusCodes.Status400BadRequest, "Give a Subscription or an ItemId.");
                if (body.ItemId != null && !(m_items.TryGetValue(body.ItemId, out var item) && item.License == c_store))
                    return Error(StatusCodes.Status404NotFound, "No store item has this id.");
                var viewer = GetViewer(userId);
                if (body.Subscription != null)
                    viewer.Subscriptions.Add(body.Subscription);
                if (body.ItemId != null)
                    viewer.Owned.Add(body.ItemId);
                return Results.NoContent();
            }
        }

        /// <summary>
        /// Stream and cover paths answer with a few bytes of the right type.
        /// </summary>
        private static IResult GetMedia(string name)
        {
            return Path.GetExtension(name) switch
            {
                ".mp4" => Results.Bytes(new byte[] { 0, 0, 0, 16, (byte) 'f', (byte) 't', (byte) 'y', (byte) 'p', (byte) 'i', (byte) 's', (byte) 'o', (byte) 'm', 0, 0, 2, 0 }, "video/mp4"),
                ".m3u8" => Results.Text("#EXTM3U\n#EXT-X-ENDLIST\n", "application/vnd.apple.mpegurl"),
                ".jpg" => Results.Bytes(new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }, "image/jpeg"),
                _ => Results.NotFound(),
            };
        }

        /// <summary>
        /// Unlicensed items are left out unless showUnlicensed is "true"; with a parentId, only items in
        /// that category or its child categories are kept.
        /// </summary>
        private bool IsShown(ItemData item, string showUnlicensed, string parentId)
        {
            if (item.License == "None" && showUnlicensed != "true")
                return false;
            return parentId == null || m_catalogue.Categories.Any(x => (x.Id == parentId || x.ParentId == parentId) && x.Items.Contains(item.Id));
        }

        /// <summary>
        /// The fields asked for, or a default set when none are named. Per-user fields (progress,
        /// rating, currentSubItem) are given only when asked for.
        /// </summary>
        private Dictionary<string, object> Render(ItemData item, Viewer viewer, ISet<string> fields, HttpRequest request)
        {
            bool Wants(string field) => (fields ?? s_defaultFields).Contains(field);
            var owned = viewer != null && viewer.Owned.Contains(item.Id);
            var result = new Dictionary<string, object>();
            if (Wants("id"))
                result["Id"] = item.Id;
            if (Wants("kind"))
                result["Kind"] = item.Kind;
            if (Wants("title"))
                result["Title"] = item.Title;
            if (Wants("description") && item.Description != null)
                result["Description"] = item.Description;
            if (Wants("duration") && item.Duration != null)
                result["Duration"] = item.Duration;
            if (Wants("covers") && item.Covers != null)
                result["Covers"] = item.Covers.Select(x => new CoverData { Url = Absolute(request, x.Url), Width = x.Width, Height = x.Height }).ToList();
            if (Wants("metadata") && item.Metadata != null)
                result["Metadata"] = item.Metadata;
            if (Wants("subItems") && item.SubItems != null)
                result["SubItems"] = item.SubItems;
            if (Wants("licenseKind") && (item.License == "Free" || item.License == "Plus" || owned))
                result["LicenseKind"] = owned ? "Owned" : item.License;
            if (Wants("productInfo") && item.License == c_store && !owned)
                result["ProductInfo"] = new { item.SkuId, item.Storefront, item.ProductToken, QuickBuy = new { UsDollarDisplayAmount = item.Price } };
            if (Wants("progress") && viewer != null && viewer.Progress.TryGetValue(item.Id, out var progress))
                result["Progress"] = progress.Progress;
            if (Wants("currentSubItem") && viewer != null && item.SubItems != null)
            {
                var current = item.SubItems.Where(viewer.Progress.ContainsKey).OrderByDescending(x => viewer.Progress[x].Order).FirstOrDefault();
                if (current != null)
                    result["CurrentSubItem"] = current;
            }
            if (Wants("rating"))
            {
                var scores = (item.Ratings ?? new List<int>()).Concat(m_viewers.Values.Where(x => x.Ratings.ContainsKey(item.Id)).Select(x => x.Ratings[item.Id])).ToList();
                int? userRating = viewer != null && viewer.Ratings.TryGetValue(item.Id, out var own) ? own : null;
                result["Rating"] = new { Average = scores.Count == 0 ? null : (float?) scores.Average(), Count = scores.Count, UserRating = userRating };
            }
            return result;
        }

        /// <summary>
        /// A page of at most limit items; the page token is the offset of the next page, absent on the
        /// last page.
        /// </summary>
        private static IResult Page(IEnumerable<ItemData> items, int? limit, string page, Func<ItemData, Dictionary<string, object>> render)
        {
            if (!int.TryParse(page ?? "0", NumberStyles.None, CultureInfo.InvariantCulture, out var offset))
                return Error(StatusCodes.Status400BadRequest, "The page token is not valid.");
            var count = Math.Max(1, limit ?? 100);
            var all = items.ToList();
            var nextPage = offset + count < all.Count ? (offset + count).ToString(CultureInfo.InvariantCulture) : null;
            return Results.Json(new { Items = all.Skip(offset).Take(count).Select(render).ToList(), NextPage = nextPage });
        }

        /// <summary>
        /// Items the viewer set progress on, latest first; an episode stands for its series.
        /// </summary>
        private IEnumerable<string> GetRecent(Viewer viewer)
        {
            return viewer.Progress.OrderByDescending(x => x.Value.Order)
                .Select(x => m_parents.TryGetValue(x.Key, out var parentId) ? parentId : x.Key)
                .Distinct()
                .ToList();
        }

        private Viewer GetViewer(int? userId)
        {
            if (userId == null)
                return null;
            if (!m_viewers.TryGetValue(userId.Value, out var viewer))
                m_viewers[userId.Value] = viewer = new Viewer();
            return viewer;
        }

        private static ISet<string> ParseFields(string fields)
        {
            return fields == null ? null : new HashSet<string>(fields.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries), StringComparer.OrdinalIgnoreCase);
        }

        private static bool Contains(string text, string query)
        {
            return text != null && text.Contains(query, StringComparison.OrdinalIgnoreCase);
        }

        private static string Absolute(HttpRequest request, string path)
        {
            return path.StartsWith('/') ? $"{request.Scheme}://{request.Host}{path}" : path;
        }

        private static IResult Error(int statusCode, string message)
        {
            return Results.Json(new { Message = message }, statusCode: statusCode);
        }

        private sealed class Viewer
        {
            public readonly List<string> Watchlist = new List<string>();
            public readonly Dictionary<string, ProgressEntry> Progress = new Dictionary<string, ProgressEntry>();
            public readonly Dictionary<string, int> Ratings = new Dictionary<string, int>();
            public readonly HashSet<string> SharedRatings = new HashSet<string>();
            public readonly HashSet<string> Subscriptions = new HashSet<string>();
            public readonly HashSet<string> Owned = new HashSet<string>();
        }

        private sealed class ProgressEntry
        {
            public ProgressDto Progress;
            public long Order;
        }

        public sealed class ProgressDto
        {
            public string Kind { get; set; }
            public int? Value { get; set; }
            public int? StartTime { get; set; }
            public int? Length { get; set; }
            public long? Bitrate { get; set; }
            public string PlayId { get; set; }
        }

        public sealed class ProgressRequest
        {
            public ProgressDto Progress { get; set; }
        }

        public sealed class RatingRequest
        {
            public int Rating { get; set; }
            public bool ShareToTorbevex { get; set; }
        }

        public sealed class SelectManyRequest
        {
            public List<string> Items { get; set; }
            public List<string> Fields { get; set; }
            public string ShowUnlicensed { get; set; }
        }

        public sealed class QuickBuyRequest
        {
            public string SkuId { get; set; }
        }

        public sealed class VerifyPurchaseRequest
        {
            public string ProductToken { get; set; }
        }

        public sealed class GrantRequest
        {
            public string Email { get; set; }
            public string Subscription { get; set; }
            public string ItemId { get; set; }
        }

        private const string c_store = "Store";
        private const string c_plus = "PLUS";
        private const int c_searchPageSize = 4;
        private static readonly ISet<string> s_defaultFields = new HashSet<string>(
            new[] { "id", "kind", "title", "description", "duration", "covers", "subItems", "licenseKind", "productInfo" }, StringComparer.OrdinalIgnoreCase);

        private readonly object m_lock = new object();
        private readonly Catalogue m_catalogue;
        private readonly Accounts m_accounts;
        private readonly Dictionary<string, ItemData> m_items;
        private readonly Dictionary<string, string> m_parents = new Dictionary<string, string>();
        private readonly Dictionary<int, Viewer> m_viewers = new Dictionary<int, Viewer>();
        private long m_progressCount;
    }
}
