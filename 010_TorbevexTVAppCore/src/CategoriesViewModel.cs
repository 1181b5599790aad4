/*
 * Builds the home screen's list of category rows and keeps it in step with connectivity, sign-in
 * state, kids mode, the watchlist, recently watched items and the in-app store. Start hooks
 * sign-in changes and checks connectivity, and both routes reach HandleAuthState, which refreshes
 * subscription flags and then runs Load on the main thread when online. Load replaces every row
 * with the server's categories, starts the watchlist, recently watched and store loads, and then
 * fills each category's items, dropping categories that come back empty. The store row is only
 * built once product data comes back through the product manager's property change. The remaining
 * types are small view models, a collection with a batched add, and a play-video message with its
 * bundle conversion.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Torbevex.TVApi.Client;
using Torbevex.TVApp.Core.Amplitude;
using Torbevex.TVApp.Core.ViewModels;
using Libronix.Utility;
using Libronix.Utility.Json;
using Libronix.Utility.Logging;
using Libronix.Utility.Net;
using Lorvinix.Mobile;
using Lorvinix.Mobile.Accounts;
using Lorvinix.Mobile.ViewModels;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MvvmCross.WeakSubscription;

namespace Torbevex.TVApp.Core
{
    /// <summary>
    /// Owns the row list in m_items. Rows are found by category id, and their positions follow
    /// fixed rules: the watchlist goes at index 0, recently watched goes right after the watchlist
    /// or first, and the store goes just before the live stream category or at the end.
    /// </summary>
    public class CategoriesViewModel : ListViewModelBase<CategoryInfoViewModel>
    {
        public CategoriesViewModel(INetworkConnectivityService networkConnectivityService, AnalyticsService analyticsService, IMvxMessenger messenger, KidsModeService kidsModeService, ProductManagerBase productManager, WatchlistService watchlistService) : base(null)
        {
            m_networkConnectivityService = networkConnectivityService;
            m_kidsModeService = kidsModeService;
            
            // The subscription object is kept in a field so the weak subscription stays alive as
            // long as this view model.
            m_networkSubscription = m_networkConnectivityService.WeakSubscribe(() => m_networkConnectivityService.ConnectivityType, OnConnectivityUpdated);

            m_analyticsService = analyticsService;
            m_watchlistService = watchlistService;
            // MvvmCross messenger subscriptions are weak by default and end when their token is
            // collected, so both tokens are held in fields.
            m_reloadWatchlistSubscription = messenger.Subscribe<ReloadWatchlistMessage>(OnReloadWatchlist);
            m_reloadRecentSubscription = messenger.Subscribe<ReloadRecentlyWatchedMessage>(LoadRecentlyWatched);
            m_items = new ObservableCollectionEx<CategoryInfoViewModel>();
            // Callers get a live read-only view of m_items, so rows change only through this
            // class.
            m_readOnlyItems = new ReadOnlyObservableCollection<CategoryInfoViewModel>(m_items);

            // Any add, remove or replace in the row list also raises PropertyChanged for Items, so
            // bindings to the property itself refresh.
            m_items.CollectionChanged += Items_CollectionChanged;
            m_kidsModeService.WeakSubscribe(() => m_kidsModeService.IsKidsMode, OnIsKidsModeChanged);
            m_productManager = productManager;
            // Product manager property changes drive reloads, unlocked items and the store row.
            m_productManager.WeakSubscribe(() => m_productManager.RequestedReload, OnRequestedReload);
            m_productManager.WeakSubscribe(() => m_productManager.ItemUnlocked, OnItemUnlocked);
            m_productManager.WeakSubscribe(() => m_productManager.InAppProductBySku, OnInAppProductReceived);
        }

        public override ReadOnlyCollection<CategoryInfoViewModel> Items
        {
            get { return m_readOnlyItems; }
            // The row list is fixed for the object's lifetime, so any attempt to swap it throws.
            protected set { throw new InvalidOperationException(); }
        }

        public override void Start()
        {
            base.Start();

            var authenticationManager = Mvx.IoCProvider.Resolve<AuthenticationManager>();
            // The handler is kept so that a repeated Start replaces it and ViewDestroyed removes it.
            authenticationManager.AuthenticationStateChanged -= m_authenticationStateChanged;
            // The lambda captures the manager resolved here, and every later sign-in change
            // re-runs HandleAuthState with it.
            m_authenticationStateChanged = (s, e) => HandleAuthState(authenticationManager);
            authenticationManager.AuthenticationStateChanged += m_authenticationStateChanged;
            // Applies the current sign-in state at once instead of waiting for the next change.
            HandleAuthState(authenticationManager);

            // When online, this calls HandleAuthState a second time, so Start can trigger two
            // loads.
            CheckNetworkConnectivity();
        }

        /// <summary>
        /// The sign-in handler is detached only when the view is finishing. A view that is merely
        /// recreated keeps receiving changes.
        /// </summary>
        public override void ViewDestroyed(bool viewFinishing = true)
        {
            if (viewFinishing)
                Mvx.IoCProvider.Resolve<AuthenticationManager>().AuthenticationStateChanged -= m_authenticationStateChanged;
            base.ViewDestroyed(viewFinishing);
        }

        /// <summary>
        /// Not re-entrant-safe in ordering terms: the watchlist, recent and store loads are async
        /// void and are not awaited, so their rows appear whenever their requests finish, possibly
        /// while categories are still being filled below.
        /// </summary>
        public async Task Load()
        {
            var tvClient = Mvx.IoCProvider.Resolve<TVApiClient>();

            using (StartNetworkWorking())
            {
                IEnumerable<CategoryInfoViewModel> categoryViewModels = null;

                using (StartWorking())
                {
                    try
                    {
                        // In kids mode the category request is limited to the kids category.
                        // Otherwise no parent filter is sent.
                        var categories = (await tvClient.GetCategoriesAsync(new[] { "video", "series" }, IsKidsMode ? KidsModeService.KidsCategoryId : null)).OK;
                        // The projection is materialized so the same instances are added to
                        // m_items and visited in the loop below. A lazy Select would create new
                        // objects on each pass, and Remove would not find them.
                        categoryViewModels = categories.Select(x => new CategoryInfoViewModel(x.Id, x.Title)).ToReadOnlyCollection();

                        // Clear also drops the watchlist, recent and store rows, which the loads
                        // below re-insert.
                        m_items.Clear();
                        m_items.AddRange(categoryViewModels);
                    }
                    catch (WebServiceException exception)
                    {
                        Log.Error("Error loading categories: {0}", exception);
                        // If the request fails, categoryViewModels stays null and the item loop
                        // below does nothing.
                        Mvx.IoCProvider.Resolve<IUserInteraction>().Alert(OurResources.ErrorLoadingContent, null);
                    }

                    // load the watchlist before everything else if user has a watchlist
                    if (m_watchlistService.HasWatchlist)
                        LoadWatchlist();

                    // load recently watched
                    LoadRecentlyWatched();

                    // load products
                    var authenticationManager = Mvx.IoCProvider.Resolve<AuthenticationManager>();
                    // The store row is loaded only for signed-in users on platforms whose product
                    // manager supports a store.
                    if (authenticationManager.IsSignedIn && m_productManager.SupportsStore)
                        LoadStore();
                }

                // additional category-related calls
                foreach (var category in categoryViewModels.EmptyIfNull())
                {
                    try
                    {
                        // if the category is Featured Sermons, only fetch items that have a license
                        var licensedOptions = (category.Id == c_featuredSermonsCategoryId) ? LicensedOptions.LicensedOnly : LicensedOptions.All;
                        // GetItems returns null when the server reports the category as not found,
                        // and that case is treated like an empty category.
                        category.Items = await GetItems(tvClient, category.Id, licenseOptions: licensedOptions);
                        if (category.Items.IsNullOrEmpty())
                            m_items.Remove(category);
                    }
                    catch (WebServiceException exception)
                    {
                        // A failed category keeps its row but has no items.
                        Log.Error("Error loading category items: {0}", exception);
                    }
                }
            }
        }

        public void TrackView()
        {
            m_analyticsService.SendHomePageInfo();
            AmplitudeClient.SubmitEvent("Home - Viewed", null);
        }

        public bool HasNetworkConnectivity
        {
            get => m_networkConnectivity;
            // SetPropertyField raises PropertyChanged only through this setter.
            private set => SetPropertyField(() => HasNetworkConnectivity, value, ref m_networkConnectivity);
        }

        public bool IsKidsMode
        {
            get { return m_kidsModeService.IsKidsMode; }
            // Writes through to the shared service. The service's change comes back through
            // OnIsKidsModeChanged.
            private set { m_kidsModeService.IsKidsMode = value; }
        }

        /// <summary>
        /// A new command is created on each read.
        /// </summary>
        public ICommand ShowSearchCommand => new MvxCommand(ShowSearchView);

        private void CheckNetworkConnectivity()
        {
            // Any connectivity type other than None counts as online.
            HasNetworkConnectivity = m_networkConnectivityService.ConnectivityType != NetworkConnectivityType.None;

            if (HasNetworkConnectivity)
            {
                // Going online re-runs sign-in handling, which ends in a full Load.
                HandleAuthState(Mvx.IoCProvider.Resolve<AuthenticationManager>());
            }
        }

        private void OnConnectivityUpdated(object sender, EventArgs e)
        {
            CheckNetworkConnectivity();
        }

        private void OnIsKidsModeChanged(object sender, EventArgs args)
        {
            RaisePropertyChanged(nameof(IsKidsMode));
        }

        private void OnRequestedReload(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only when the flag is true. Load is started without being awaited.
            if (m_productManager.RequestedReload)
            {
                Load();
            }
        }

        private void OnItemUnlocked(object sender, PropertyChangedEventArgs e)
        {
            // The property pattern matches only a non-null id.
            if (m_productManager.ItemUnlocked is { } itemId)
            {
                var storeItem = Items.FirstOrDefault((c) => c.Id == c_storeCategoryId);
                // Only the store row is searched. Unlocked items elsewhere are left as they are.
                if (storeItem != null && storeItem.Items != null)
                {
                    var item = storeItem.Items.FirstOrDefault(x => x.Id == itemId);
                    if (item != null)
                        item.ProductInfo = new ProductInfo();
                }
            }
        }

        /// <summary>
        /// Runs as async void from events and Start, so exceptions after an await are not seen by
        /// the callers.
        /// </summary>
        private async void HandleAuthState(AuthenticationManager auth)
        {
            if (auth.IsSignedIn)
            {
                m_analyticsService.SetUserId(auth.User.Id.ToString());
                AmplitudeClient.CurrentUserId = auth.User.Id;

                var subscriptions = new List<string>();

                var client = Mvx.IoCProvider.Resolve<TVApiClient>();
                // When offline, the subscription list stays empty, so the Plus flag below becomes
                // false.
                if (HasNetworkConnectivity)
                {
                    try
                    {
                        subscriptions = (await client.GetSubscriptionsAsync()).OK.Subscriptions;
                        // Sorting gives analytics a stable order for the same set of
                        // subscriptions.
                        subscriptions.Sort();
                    }
                    catch (WebServiceException exception)
                    {
                        Log.Error("Error loading subscriptions: {0}", exception);
                        // After a failure, subscriptions stays empty and the user is treated as
                        // having no Plus subscription.
                        Mvx.IoCProvider.Resolve<IUserInteraction>().Alert(OurResources.ErrorLoadingSubscriptions, null);
                    }
                }

                // Plus status needs an exact, case-sensitive match on the entry "PLUS".
                m_kidsModeService.HasPlusSubscription = subscriptions.Contains("PLUS");

                AmplitudeClient.Subscriptions = subscriptions;
            }
            else
            {
                // Signing out turns off kids mode through the service and clears the analytics
                // identity.
                IsKidsMode = false;
                m_kidsModeService.HasPlusSubscription = false;
                
                AmplitudeClient.CurrentUserId = null;
                AmplitudeClient.Subscriptions = null;
            }

            // Load touches the bound collection, so it is sent to the main thread.
            if (HasNetworkConnectivity)
                await AsyncDispatcher.ExecuteOnMainThreadAsync(() => Load(), true);
        }

        private void OnReloadWatchlist(ReloadWatchlistMessage message)
        {
            try
            {
                // Without a watchlist, any existing watchlist row is left in place.
                if (m_watchlistService.HasWatchlist)
                {
                    LoadWatchlist();
                }
            }
            catch (Exception e)
            {
                Log.Error("Error reloading watchlist: {0}", e);
            }
        }

        private async void LoadWatchlist()
        {
            var client = Mvx.IoCProvider.Resolve<TVApiClient>();

            try
            {
                var watchlistItems = await GetItems(client, c_watchlistCategoryId, licenseOptions: LicensedOptions.LicensedOnly);

                // The index is looked up after the await, so it reflects the list as it stands
                // once the request finishes.
                var index = m_items.FindIndex((x) => (x.Id == c_watchlistCategoryId));
                // A null or empty watchlist removes the row. A non-empty one either replaces the
                // existing row's items or inserts a new row at the top.
                if (watchlistItems != null && watchlistItems.Count > 0)
                {
                    if (m_items.Count > 0 && index > -1)
                    {
                        m_items.ElementAt(index).Items = watchlistItems;
                    }
                    else
                    {
                        var viewModel = new CategoryInfoViewModel(c_watchlistCategoryId, c_watchlistCategoryTitle);
                        viewModel.Items = watchlistItems;
                        m_items.Insert(0, viewModel);
                    }
                }
                else
                {
                    if (index > -1)
                    {
                        m_items.RemoveAt(index);
                    }
                }
            }
            catch (WebServiceException exception)
            {
                Log.Error("Error loading watchlist: {0}", exception);
            }
        }

        /// <summary>
        /// Message handler overload that forwards to the parameterless load.
        /// </summary>
        private void LoadRecentlyWatched(ReloadRecentlyWatchedMessage message)
        {
            try
            {
                LoadRecentlyWatched();
            }
            catch (WebServiceException exception)
            {
                Log.Error("Error loading recently watched: {0}", exception);
            }
        }

        private async void LoadRecentlyWatched()
        {
            var client = Mvx.IoCProvider.Resolve<TVApiClient>();

            try
            {
                // In kids mode, the kids category id is passed as the parent category, so only
                // kids items come back.
                var recentlyWatchedItems = await GetItems(client, c_recentCategoryId, IsKidsMode ? KidsModeService.KidsCategoryId : null);

                // Only a not-found response leaves the list unchanged. An empty collection still
                // creates or updates the row, unlike the watchlist.
                if (recentlyWatchedItems != null)
                {
                    var index = m_items.FindIndex((x) => (x.Id == c_recentCategoryId));
                    if (m_items.Count > 0 && index > -1)
                    {
                        m_items.ElementAt(index).Items = recentlyWatchedItems;
                    }
                    else
                    {
                        var viewModel = new CategoryInfoViewModel(c_recentCategoryId, c_recentCategoryTitle);
                        viewModel.Items = recentlyWatchedItems;

                        // insert after watchlist or beginning of list
                        var insertIndex = 0;
                        // Example: with rows [watchlist, A, B] the recent row is inserted at 1.
                        // With rows [A, B] it is inserted at 0.
                        if (m_items.FindIndex((x) => (x.Id == c_watchlistCategoryId)) > -1)
                            insertIndex = 1;
                        m_items.Insert(insertIndex, viewModel);
                    }
                }
            }
            catch (WebServiceException exception)
            {
                Log.Error("Error loading recently watched: {0}", exception);
            }
        }

        private async void LoadStore()
        {
            var client = Mvx.IoCProvider.Resolve<TVApiClient>();

            try
            {
                // Kept in a field because the store row is built later, in OnInAppProductReceived.
                m_storeItems = await GetItems(client, c_storeCategoryId, licenseOptions: LicensedOptions.LicensedOnly);

                if (m_storeItems != null)
                {
                    // Only items with a store SKU need product lookups.
                    var products = m_storeItems.Where(x => x.ProductInfo != null && x.ProductInfo.SkuId != null)
                                               .Select(x => x.ProductInfo).ToList();

                    // Requesting products leads to a change in InAppProductBySku, which calls
                    // OnInAppProductReceived through the subscription made in the constructor.
                    // With no SKUs, the row is built right away.
                    if (products.CountIsAtLeast(1))
                        m_productManager.GetInAppProducts(products);
                    else OnInAppProductReceived(this, null);
                }
            }
            catch (WebServiceException exception)
            {
                Log.Error("Error loading store: {0}", exception);
            }
        }

        private void OnInAppProductReceived(object sender, PropertyChangedEventArgs e)
        {
            // Keeps items with no SKU, and items whose SKU the product manager has resolved. Items
            // whose SKU is not found are hidden.
            var storeItems = m_storeItems?.Where((x) => x.ProductInfo?.SkuId == null || m_productManager.InAppProductBySku.ContainsKey(x.ProductInfo?.SkuId)).ToReadOnlyCollection();

            if (storeItems != null && m_items != null)
            {
                var liveStreamCategoryIndex = m_items.FindIndex((x) => (x.Id == c_liveStreamCategoryId));
                // With no categories loaded, or the live stream category first, there is no row
                // above the insertion point (topIndex is -1) and the store row is simply inserted.
                var lastCategoryIndex = m_items.Count;
                // Example: with rows [watchlist, recent, A, 499, B], index is 3 and topIndex is 2.
                // Row A is not the store, so the store row is inserted at 3. On the next call, 499
                // is at 4, topIndex 3 is the store, and its items are replaced. Without a live
                // stream row, [A, B] gives index 2 and the store row is appended.
                var index = liveStreamCategoryIndex < 0 ? lastCategoryIndex : liveStreamCategoryIndex;
                var topIndex = index - 1;

                if (topIndex >= 0 && m_items.ElementAt(topIndex).Id.Equals(c_storeCategoryId))
                {
                    m_items.ElementAt(topIndex).Items = storeItems;
                }
                else
                {
                    var viewModel = new CategoryInfoViewModel(c_storeCategoryId, c_storeCategoryTitle);
                    viewModel.Items = storeItems;

                    m_items.Insert(index, viewModel);
                }
            }
        }

        /// <summary>
        /// The callers handle a null, not-found result in different ways: Load and LoadWatchlist
        /// remove the row, recently watched leaves it, and the store skips it.
        /// </summary>
        private async Task<ReadOnlyCollection<ItemInfoViewModel>> GetItems(TVApiClient tvClient, String categoryId,
                                                                           String parentCategoryId = null,
                                                                           LicensedOptions licenseOptions = LicensedOptions.All)
        {
            // The continuation here may run off the caller's context. Callers still resume on
            // their own context because their awaits don't use ConfigureAwait(false).
            var itemsResponse = await tvClient.GetItemsAsync(categoryId, ItemInfoUtility.ItemFields, parentCategoryId, licenseOptions).ConfigureAwait(false);
            if (itemsResponse.NotFound) return null;

            var items = itemsResponse.OK.Items;
            return items.Select(x => ItemInfoUtility.ToItemInfoViewModel(x)).ToReadOnlyCollection();
        }

        private void ShowSearchView()
        {
            NavigationService.Navigate<SearchResultsViewModel>();
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => Items);
        }

        private static readonly Logger Log = LogManager.GetLogger("CategoriesViewModel");

        private MvxNamedNotifyPropertyChangedEventSubscription<NetworkConnectivityType> m_networkSubscription;
        private MvxSubscriptionToken m_reloadWatchlistSubscription;
        private MvxSubscriptionToken m_reloadRecentSubscription;
        /// <summary>
        /// Holds the exact delegate attached in Start, so it can later be removed by reference.
        /// </summary>
        private EventHandler m_authenticationStateChanged;

        private INetworkConnectivityService m_networkConnectivityService;
        private AnalyticsService m_analyticsService;
        private WatchlistService m_watchlistService;
        private ObservableCollectionEx<CategoryInfoViewModel> m_items;
        private ReadOnlyObservableCollection<CategoryInfoViewModel> m_readOnlyItems;
        private bool m_networkConnectivity;
        private KidsModeService m_kidsModeService;
        private ProductManagerBase m_productManager;
        /// <summary>
        /// Shared between LoadStore, which fills it, and OnInAppProductReceived, which filters it
        /// each time product data changes.
        /// </summary>
        private ReadOnlyCollection<ItemInfoViewModel> m_storeItems;

        // Magic numbers
        private const string c_recentCategoryId = "recent";       // category id, not an item id
        private const string c_watchlistCategoryId = "watchlist";
        private const string c_storeCategoryId = "store";
        /// <summary>
        /// Compared as strings against server category ids. The live stream id sets where the store
        /// row goes, and the featured sermons id limits its items to licensed ones.
        /// </summary>
        private const string c_liveStreamCategoryId = "499";
        private const string c_featuredSermonsCategoryId = "540";
        /// <summary>
        /// These are instance fields read from resources when the view model is constructed.
        /// </summary>
        private string c_recentCategoryTitle = OurResources.RecentCategoryTitle;
        private string c_watchlistCategoryTitle = OurResources.WatchlistCategoryTitle;
        private string c_storeCategoryTitle = OurResources.StoreCategoryTitle;
    }

    /// <summary>
    /// One home screen row. Id and Title are fixed, and Items raises a change each time a load
    /// replaces it.
    /// </summary>
    public sealed class CategoryInfoViewModel : NotifyPropertyChangedBase
    {
        public CategoryInfoViewModel(string id, string title)
        {
            Id = id;
            Title = title;
        }

        public string Id { get; private set; }

        public string Title { get; private set; }

        public ReadOnlyCollection<ItemInfoViewModel> Items
        {
            get { return m_items; }
            set { SetPropertyField("Items", value, ref m_items); }
        }

        /// <summary>
        /// Each read creates a command that opens the details for the selected item.
        /// </summary>
        public ICommand SelectItemCommand => new MvxCommand<ItemInfoViewModel>(ShowItemDetailsView);

        private void ShowItemDetailsView(ItemInfoViewModel selectedItem)
        {
            ViewModelUtility.ShowItemDetailsViewModel(selectedItem);
        }

        private ReadOnlyCollection<ItemInfoViewModel> m_items;
    }

    /// <summary>
    /// Plain item data without change notification. The price and badge values are computed from
    /// LicenseKind on each read.
    /// </summary>
    public sealed class ItemInfoViewModel
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public string Description { get; set; }

        public int Duration { get; set; }

        public string CoverUrl { get; set; }

        public string BigCoverUrl { get; set; }

        public string SubItems { get; set; }

        public ProductInfo? ProductInfo { get; set; }

        public LicenseKind LicenseKind { get; set; }

        public bool BadgeVisible => LicenseKind == LicenseKind.Plus;
        public bool PriceVisible => LicenseKind == LicenseKind.Free || LicenseKind == LicenseKind.Owned;

        /// <summary>
        /// Other license kinds give an empty string, and PriceVisible hides the price for them.
        /// </summary>
        public string PriceText =>
            LicenseKind switch
            {
                LicenseKind.Free => "FREE",
                LicenseKind.Owned => "OWNED",
                _ => "",
            };

    }

    /// <summary>
    /// Observable collection whose AddRange raises one Add notification for the whole batch instead
    /// of one per item.
    /// </summary>
    public sealed class ObservableCollectionEx<T> : ObservableCollection<T>, ICollectionEx<T>
    {
        public ObservableCollectionEx()
        {
        }

        public ObservableCollectionEx(IEnumerable<T> collection)
          : base(collection)
        {
        }

        public void AddRange(IEnumerable<T> collection)
        {
            if (collection == null)
                throw new ArgumentNullException("collection");

            if (Items.IsReadOnly)
                throw new NotSupportedException("The collection is read-only.");

            // Blocks changes made from inside a CollectionChanged handler, as the built-in
            // ObservableCollection methods do.
            CheckReentrancy();

            int oldCount = Items.Count;
            // Materializes the input once, so the same items are appended and reported, and the
            // source is enumerated only once.
            var added = collection.ToReadOnlyCollection();
            Items.AddRange(added);

            // An empty input changes nothing and raises no events.
            if (Items.Count != oldCount)
            {
                OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                // "Item[]" is the name bindings use for indexer changes.
                OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));

                // The starting index is the old count. For example, adding two items to three
                // gives index 3.
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added, oldCount));
            }
        }
    }

	/// <summary>
	/// Messenger payload for playing an item. The item is required, while the playlist and the
	/// rating callback may be absent.
	/// </summary>
	public class PlayVideoMessage : MvxMessage
	{
		public PlayVideoMessage(
			object sender,
			PlaylistItem item,
			Action<int> rateItem,
			bool canRate,
			ReadOnlyCollection<PlaylistItem>? playlist = null)
		  : base(sender)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			Item = item;
			Playlist = playlist;
			RateItem = rateItem;
			CanRateItem = canRate;
		}

		public PlaylistItem Item { get; }

        public ReadOnlyCollection<PlaylistItem>? Playlist { get; }

		public Action<int>? RateItem { get; }

		public bool CanRateItem { get; }
	}

    /// <summary>
    /// Immutable description of one playable item. StartTime defaults to 0.
    /// </summary>
    public sealed class PlaylistItem
    {
        public PlaylistItem(string itemId, string title, string ratingItemId, int startTime = 0)
        {
            ItemId = itemId;
            RatingItemId = ratingItemId;
            Title = title;
            StartTime = startTime;
        }

        public string ItemId { get; }

        public string RatingItemId { get; }

        public string Title { get; }

        public int StartTime { get; }
    }

    public static class PlayVideoMessageUtility
	{
		/// <summary>
		/// Flattens the message into string entries for view model navigation. The rating callback
		/// and CanRateItem are not carried over.
		/// </summary>
		public static MvxBundle ToViewModelBundle(this PlayVideoMessage message)
		{
			var bundle = new MvxBundle();
			bundle.Data["ItemId"] = message.Item.ItemId;
			bundle.Data["RatingItemId"] = message.Item.RatingItemId;
			bundle.Data["Title"] = message.Item.Title;
			// Invariant formatting keeps the text the same whatever the device culture.
			bundle.Data["StartTime"] = message.Item.StartTime.ToString(System.Globalization.CultureInfo.InvariantCulture);

            // The "Playlist" key is written only when a playlist exists, so readers must handle
            // its absence.
            if (message.Playlist != null)
            {
                var playlist = message.Playlist.ToReadOnlyCollection();
    			bundle.Data["Playlist"] = playlist.ToJson();
            }
			return bundle;
		}
	}

    /// <summary>
    /// Store data for an item. A null SkuId means there is no store product to look up.
    /// </summary>
    public class ProductInfo
    {
        public string SkuId { get; set; }

        public string Storefront { get; set; }

        public string ProductToken { get; set; }

        public bool CanQuickBuy { get; set; }

        public string UsDollarDisplayAmount { get; set; }
    }
}
