/*
 * Backs an item details page. It restores the item's fields from an MvvmCross bundle and saves
 * them back, then on Start loads sub items, the current sub item, rating, progress and watchlist
 * state from TVApiClient in parallel. Weak subscriptions to the kids mode, product manager and
 * watchlist services either re-raise property changes or attach the in-app product once it
 * arrives. Id and SubItemIds must be restored before Start runs, because Start branches on
 * SubItemIds and every load queries by Id. Play builds a playlist and publishes a PlayVideoMessage
 * for the video player.
 */
using Torbevex.TVApi.Client;
using Libronix.Utility;
using Libronix.Utility.Json;
using Libronix.Utility.Logging;
using Libronix.Utility.Net;
using JetBrains.Annotations;
using Lorvinix.Mobile.ViewModels;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.WeakSubscription;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Lorvinix.Mobile.Accounts;
using Torbevex.TVApp.Core.Amplitude;

namespace Torbevex.TVApp.Core.ViewModels
{
	public sealed class ItemDetailsViewModel : ViewModelBase
	{
		private const string c_idKey = "id";
		private const string c_titleKey = "title";
		private const string c_widthKey = "width";
		private const string c_heightKey = "height";
		private const string c_durationKey = "duration";
		private const string c_progressKey = "progress";
		private const string c_descriptionKey = "description";
		private const string c_coverUrlKey = "coverUrl";
		private const string c_bigCoverUrlKey = "bigCoverUrl";
		private const string c_skuIdKey = "skuId";
		private const string c_storefrontKey = "storefront";
		private const string c_productTokenKey = "productToken";
		private const string c_canQuickBuyKey = "canQuickBuy";
		private const string c_usDollarDisplayAmountKey = "usDollarDisplayAmount";
		private const string c_coversKey = "covers";
		private const string c_metadataKey = "metadata";
		private const string c_currentSubItemKey = "currentSubItem";
		private const string c_subItemIdsKey = "subItemIds";
		private const string c_ratingKey = "rating";
		private const string c_itemUrl = "https://streaming.example/items/";
		/// <summary>
		/// These eight keys gate TryLoadState: a bundle that lacks any one of them leaves every
		/// property unchanged.
		/// </summary>
		private static readonly ISet<string> s_requiredStateFields = new HashSet<string> { c_idKey, c_titleKey, c_widthKey, c_heightKey, c_durationKey, c_descriptionKey, c_coverUrlKey, c_bigCoverUrlKey };

		/// <summary>
		/// The subscriptions are weak, so the long-lived services do not keep this view model
		/// alive; each handler either re-raises a derived property or reacts to product manager
		/// state.
		/// </summary>
		public ItemDetailsViewModel(AnalyticsService analyticsService, KidsModeService kidsModeService, ProductManagerBase productManager, WatchlistService watchlistService)
		{
			m_analyticsService = analyticsService;
			m_kidsModeService = kidsModeService;
			m_productManager = productManager;
			m_watchlistService = watchlistService;

			m_kidsModeService.WeakSubscribe(() => m_kidsModeService.IsKidsMode, OnIsKidsModeChanged);
			m_productManager.WeakSubscribe(() => m_productManager.InAppProductBySku, OnInAppProductReceived);
			m_productManager.WeakSubscribe(() => m_productManager.PurchaseFinished, OnPurchaseFinished);
			m_watchlistService.WeakSubscribe(() => m_watchlistService.HasWatchlist, OnHasWatchlistChanged);
		}

		public string Id { get; set; }
		public string Title { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public int Duration { get; private set; }

		public string FormattedDuration
		{
			get => m_formattedDuration;
			private set => SetPropertyField(nameof(FormattedDuration), value, ref m_formattedDuration);
		}

		public string Description { get; set; }

		public string CoverUrl
		{
			get => m_coverUrl;
			private set => SetPropertyField(nameof(CoverUrl), value, ref m_coverUrl);
		}

		public string BigCoverUrl
		{
			get => m_bigCoverUrl;
			private set => SetPropertyField(nameof(BigCoverUrl), value, ref m_bigCoverUrl);
		}

		public ProductInfo ProductInfo
		{
			// Until a value is assigned, every read returns a new empty instance that is not
			// stored, so callers can check SkuId for null without a null check on ProductInfo
			// itself.
			get => m_productInfo ?? new ProductInfo();
			set => SetPropertyField(nameof(ProductInfo), value, ref m_productInfo);
		}

		public InAppProduct InAppProduct
		{
			get => m_inAppProduct;
			set => SetPropertyField(nameof(InAppProduct), value, ref m_inAppProduct);
		}

		public float Rating
		{
			get => m_rating;
			private set => SetPropertyField(nameof(Rating), value, ref m_rating);
		}
		public bool HasUserRating { get; private set; }

		public bool? IsInWatchlist
		{
			get => m_isInWatchlist;
			set => SetPropertyField(nameof(IsInWatchlist), value, ref m_isInWatchlist);
		}

		public bool HasWatchlist => m_watchlistService.HasWatchlist;

		private void OnHasWatchlistChanged(object sender, EventArgs args)
		{
			RaisePropertyChanged(nameof(HasWatchlist));
		}

		public float Progress
		{
			get => m_progress;
			private set => SetPropertyField(nameof(Progress), value, ref m_progress);
		}

		public string CurrentSubItemId { get; private set; }
		public ReadOnlyCollection<string> SubItemIds { get; set; }

		public bool IsPurchasing
		{
			get => m_isPurchasing;
			set => SetPropertyField(nameof(IsPurchasing), value, ref m_isPurchasing);
		}

		public ReadOnlyCollection<SubItemViewModel> SubItems
		{
			get => m_subItems;
			set
			{
				// GroupedSubItems is rebuilt only when SetPropertyField reports a change; groups
				// follow the order in which each SectionTitle first appears.
				if (SetPropertyField(nameof(SubItems), value, ref m_subItems))
					GroupedSubItems = SubItems.GroupBy(subitem => subitem.SectionTitle);
			}
		}

		public IEnumerable<IGrouping<string, SubItemViewModel>> GroupedSubItems
		{
			get => m_groupedSubItems;
			private set => SetPropertyField(nameof(GroupedSubItems), value, ref m_groupedSubItems);
		}

		public bool IsKidsMode => m_kidsModeService.IsKidsMode;

		public ICommand DismissCommand => new MvxCommand(Dismiss);

		/// <summary>
		/// The Id is URL-encoded before it is appended, so an Id of "a b" yields a link ending in
		/// "a+b".
		/// </summary>
		public string Url => Id == null ? null : c_itemUrl + WebUtility.UrlEncode(Id);

		public string ShareDescription => Title == null ? null : string.Format("I think you would enjoy “{0}” on streaming.example.", Title);
		
		/// <summary>
		/// A SkuId already restored from the bundle may match a product the manager has cached, so
		/// the product handler runs once here without waiting for a change notification. A non-null
		/// SubItemIds marks a parent with sub items; in that case duration and progress come from
		/// each sub item instead of the item itself.
		/// </summary>
		public override async void Start()
		{
			base.Start();

			if (ProductInfo.SkuId != null)
				OnInAppProductReceived(this, null);

			if (SubItemIds != null)
			{
				// Get the available sub items, then load all the metadata.
				await Task.WhenAll(LoadSubItems(),
					LoadCurrentSubItem(),
					LoadItemRating(),
					LoadWatchlist());
			}
			else
			{
				// We already have a duration, just set the formatted string.
				SetFormattedDuration(Duration);

				// Get the progress and rating (if available) for the item.
				await Task.WhenAll(LoadItemProgress(), LoadItemRating(), LoadWatchlist());
			}
		}

		/// <summary>
		/// Waits for the player's pending save so the server returns the progress that was just
		/// written, then reloads the same data that Start's matching branch depends on.
		/// </summary>
		public async void RefreshProgress()
		{
			await VideoViewModel.ProgressSaved;
			if (SubItemIds != null)
			{
				await Task.WhenAll(LoadSubItemProgress(), LoadCurrentSubItem());
			}
			else
			{
				await LoadItemProgress();
			}
		}

		public void Play([CanBeNull] string itemId)
		{
			// Build a playlist of all sub items, if available.
			var subItemIds = SubItemIds.EmptyIfNull().ToReadOnlyCollection();
			// Loaded SubItems give playlist entries with episode titles; before they load, the raw
			// ids are used with null titles. Every entry starts at progress 0 and carries this
			// item's Id as its parent.
			var playlist = SubItems != null ? SubItems.Select(x => new PlaylistItem(x.Id, x.EpisodeTitle, Id, 0)).ToReadOnlyCollection() :
				subItemIds.Select(x => new PlaylistItem(x, null, Id, 0)).ToReadOnlyCollection();

			// A null id or this item's own Id plays the item itself at its stored progress.
			if (itemId == Id || itemId == null)
			{
				// Play the current item.
				PlayVideo(Id, Title, GetProgressValue(), Duration, playlist);
			}
			else if (subItemIds.Contains(itemId))
			{
				// Play the specified sub item.
				var item = SubItems?.FirstOrDefault(x => x.Id == itemId);
				// Until SubItems has loaded, a known sub item id finds no view model here, and
				// nothing plays.
				if (item != null)
					PlayVideo(item.Id, item.EpisodeTitle, item.GetProgressValue(), item.Duration, playlist);
			}
			else
			{
				Log.Warn("Tried to play unknown item: {0}", itemId);
			}
		}

		public void PlayCurrentItem() => Play(CurrentSubItemId);

		/// <summary>
		/// Passed to PlayVideoMessage as the rating callback. A rating of zero or less, or a user
		/// who is not signed in, leaves the state unchanged; the rating is stored only in this view
		/// model.
		/// </summary>
		public void RateCurrentItem(int rating)
		{
			var authManager = Mvx.IoCProvider.Resolve<Lorvinix.Mobile.Accounts.AuthenticationManager>();
			if (rating > 0 && authManager.IsSignedIn)
			{
				HasUserRating = true;
				Rating = rating;
			}
		}

		public void MakePurchase()
		{
			// The flag takes whatever PurchaseProduct returns, and OnPurchaseFinished resets it
			// when the manager reports the purchase finished.
			IsPurchasing = m_productManager.PurchaseProduct(ProductInfo, this);
		}

		public void TrackView()
		{
			m_analyticsService.SendItemPageInfo(Id, Title);
			var properties = new Dictionary<string, object>
				{{ "Item Id", Id }, { "Title", Title ?? "Not Set" }};
			AmplitudeClient.SubmitEvent("Item - Viewed", properties);
		}

		public async Task LoadSubItems()
		{
			var tvClient = Mvx.IoCProvider.Resolve<TVApiClient>();

			try
			{
				m_tvApiSubItems = await GetItems(tvClient, SubItemIds);

				// Without a restored SkuId, the product info is taken from the first of the sub
				// items' distinct values.
				if(ProductInfo.SkuId == null && m_tvApiSubItems.Any())
				{
					// Probably serving a series from search web service.
					ProductInfo = m_tvApiSubItems.Select(x => x.ProductInfo).Distinct().First();

					// With no SkuId the item is not for sale, so the sub items are shown at once.
					if(ProductInfo.SkuId == null)
					{
						// Not for purchase.
						SubItems = m_tvApiSubItems;
						return;
					}

					// The answer comes back through the InAppProductBySku change notification, and
					// OnInAppProductReceived then assigns SubItems from m_tvApiSubItems.
					m_productManager.GetInAppProducts(new List<ProductInfo> { ProductInfo });
				}
				else
				{
					SubItems = m_tvApiSubItems;
				}
			}
			catch (WebServiceException ex)
			{
				Log.Error("Error loading items: {0}", ex);
				Mvx.IoCProvider.Resolve<IUserInteraction>().Alert(OurResources.ErrorLoadingContent);
			}
		}

		protected override void InitFromBundle(IMvxBundle parameters)
		{
			base.InitFromBundle(parameters);
			TryLoadState(parameters);
		}

		protected override void ReloadFromBundle(IMvxBundle parameters)
		{
			base.ReloadFromBundle(parameters);
			TryLoadState(parameters);
		}

		protected override void SaveStateToBundle(IMvxBundle bundle)
		{
			// Every value is stored as a string, with numbers in invariant culture so TryLoadState
			// can parse them back. CanQuickBuy is written as "True" or "False", which
			// Convert.ToBoolean accepts.
			var bundleData = bundle.Data;
			bundleData[c_idKey] = Id;
			bundleData[c_titleKey] = Title;
			bundleData[c_widthKey] = Width.ToString(CultureInfo.InvariantCulture);
			bundleData[c_heightKey] = Height.ToString(CultureInfo.InvariantCulture);
			bundleData[c_durationKey] = Duration.ToString(CultureInfo.InvariantCulture);
			bundleData[c_descriptionKey] = Description;
			bundleData[c_coverUrlKey] = CoverUrl;
			bundleData[c_bigCoverUrlKey] = BigCoverUrl;
			bundleData[c_skuIdKey] = ProductInfo.SkuId;
			bundleData[c_storefrontKey] = ProductInfo.Storefront;
			bundleData[c_productTokenKey] = ProductInfo.ProductToken;
			bundleData[c_canQuickBuyKey] = ProductInfo.CanQuickBuy.ToString();
			bundleData[c_usDollarDisplayAmountKey] = ProductInfo.UsDollarDisplayAmount;

			// SubItemIds is written as a JSON array only when present, so a restored bundle
			// without this key keeps the plain-item path in Start.
			if (SubItemIds != null)
				bundleData[c_subItemIdsKey] = JsonUtility.ToJson(SubItemIds);

			base.SaveStateToBundle(bundle);
		}

		private void TryLoadState(IMvxBundle parameters)
		{
			// A bundle without the required keys, such as a first navigation with other
			// parameters, is ignored here.
			if (!ContainsRequiredKeys(parameters))
				return;

			Id = parameters.Data[c_idKey];
			Title = parameters.Data[c_titleKey];
			Width = Convert.ToInt32(parameters.Data[c_widthKey], NumberFormatInfo.InvariantInfo);
			Height = Convert.ToInt32(parameters.Data[c_heightKey], NumberFormatInfo.InvariantInfo);
			Duration = Convert.ToInt32(parameters.Data[c_durationKey], NumberFormatInfo.InvariantInfo);
			Description = parameters.Data[c_descriptionKey];
			CoverUrl = parameters.Data[c_coverUrlKey];
			BigCoverUrl = parameters.Data[c_bigCoverUrlKey];
			ProductInfo = new ProductInfo
			{
				SkuId = parameters.Data[c_skuIdKey],
				Storefront = parameters.Data[c_storefrontKey],
				ProductToken = parameters.Data[c_productTokenKey],
				CanQuickBuy = Convert.ToBoolean(parameters.Data[c_canQuickBuyKey]),
				UsDollarDisplayAmount = parameters.Data[c_usDollarDisplayAmountKey]
			};

			if (parameters.Data.ContainsKey(c_subItemIdsKey))
			{
				// Reverses the JSON array written by SaveStateToBundle, casting each element back
				// to a string.
				var jArray = JArray.Parse(parameters.Data[c_subItemIdsKey]);
				var subItemIdsList = new List<string>();

				foreach (var value in jArray)
				{
					var itemId = (string) value;
					subItemIdsList.Add(itemId);
				}

				SubItemIds = subItemIdsList.ToReadOnlyCollection();
			}
		}

		/// <summary>
		/// A null bundle fails the check as well; extra keys do not matter, only that all required
		/// keys are present.
		/// </summary>
		private bool ContainsRequiredKeys(IMvxBundle parameters) =>
			parameters != null && s_requiredStateFields.IsSubsetOf(parameters.Data.Keys);

		private static readonly ReadOnlyCollection<string> s_subItemFields = new List<string>
		{ "id",
			"title",
			"covers",
			"duration",
			"metadata",
			"progress"
		}.ToReadOnlyCollection();

		/// <summary>
		/// A NotFound response yields an empty collection instead of an error. Each returned item
		/// is mapped to a SubItemViewModel: a missing duration becomes 0, the section title is read
		/// from metadata at data.sectionTitle, and the cover URL and size come from the first
		/// cover.
		/// </summary>
		private async Task<ReadOnlyCollection<SubItemViewModel>> GetItems(TVApiClient tvClient, ReadOnlyCollection<string> subItemIds)
		{
			using (StartWorking())
			{
				var response = await tvClient.GetItemsAsync(subItemIds, s_subItemFields, true);

				if (response.NotFound)
					return new Collection<SubItemViewModel>().AsReadOnly();

				var items = response.OK;
				return items.Items.Select(x =>
				{
					var duration = x.Duration ?? 0;
					var formattedDuration = FormatDuration(duration);
					var progress = CalculateProgress(x.Progress, duration);
					return new SubItemViewModel
					{
						Id = x.Id,
						EpisodeTitle = x.Title,
						SectionTitle = x.Metadata?["data"]?["sectionTitle"]?.Value<string>(),
						CoverUrl = x.Covers?.Select(cover => cover.Url).FirstOrDefault(),
						Width = x.Covers?.Select(cover => cover.Width).FirstOrDefault() ?? 0,
						Height = x.Covers?.Select(cover => cover.Height).FirstOrDefault() ?? 0,
						Duration = duration,
						FormattedDuration = formattedDuration,
						Progress = progress,
						PlayCommand = new MvxCommand(() => Play(x.Id)),
						ProductInfo = x.ProductInfo != null ? new ProductInfo
						{
							SkuId = x.ProductInfo.SkuId,
							Storefront = x.ProductInfo.Storefront,
							ProductToken = x.ProductInfo.ProductToken,
							CanQuickBuy = x.ProductInfo.QuickBuy != null,
							UsDollarDisplayAmount = x.ProductInfo.QuickBuy != null ? x.ProductInfo.QuickBuy.UsDollarDisplayAmount : "",
						} : new ProductInfo(),
					};
				}).ToReadOnlyCollection();
			}
		}

		private static readonly ReadOnlyCollection<string> s_progressFields = new List<string> {
			"progress", "duration" }.ToReadOnlyCollection();

		private async Task LoadItemProgress()
		{
			var tvClient = Mvx.IoCProvider.Resolve<TVApiClient>();

			try
			{
				// Only progress and duration are requested; a missing duration gives 0, which
				// CalculateProgress turns into zero progress.
				var item = (await tvClient.GetItemAsync(Id, s_progressFields, true)).OK;
				var duration = item.Duration ?? 0;
				Progress = CalculateProgress(item.Progress, duration);
			}
			catch (WebServiceException ex)
			{
				Log.Error("Error loading item progress: {0}", ex);
			}
		}

		private static readonly ReadOnlyCollection<string> s_ratingField = new List<string> {
			"rating" }.ToReadOnlyCollection();

		private async Task LoadItemRating()
		{
			var tvClient = Mvx.IoCProvider.Resolve<TVApiClient>();

			try
			{
				// A user's own rating takes priority and marks HasUserRating, which in turn
				// suppresses the rating prompt in PlayVideo.
				var rating = (await tvClient.GetItemAsync(Id, s_ratingField, true)).OK.Rating;
				if (rating?.UserRating != null)
				{
					HasUserRating = true;
					Rating = rating.UserRating.GetValueOrDefault();
				}
				else if (rating?.Average != null)
				{
					// Round to the nearest 0.5
					Rating = (float) (Math.Round(rating.Average.Value * 2.0, MidpointRounding.AwayFromZero) / 2.0);
				}
				else
				{
					// -1 stands for no rating at all.
					Rating = -1; // No rating available for item
				}
			}
			catch (WebServiceException ex)
			{
				Log.Error("Error loading item rating: {0}", ex);
			}
		}

		private void UpdateFromWatchlist(WatchlistItemsDto watchlistItems)
		{
			// A null DTO or a null id list both give false rather than leaving the value null.
			IsInWatchlist = (watchlistItems?.ItemIds?.Contains(Id)).GetValueOrDefault();
		}

		private async Task LoadWatchlist()
		{
			var tvClient = Mvx.IoCProvider.Resolve<TVApiClient>();
			var authManager = Mvx.IoCProvider.Resolve<Lorvinix.Mobile.Accounts.AuthenticationManager>();

			// Nothing is requested when the service reports no watchlist, so IsInWatchlist stays
			// null.
			if (m_watchlistService.HasWatchlist)
			{
				try
				{
					var items = (await tvClient.GetWatchlistItemsAsync()).OK;
					UpdateFromWatchlist(items);
				}
				catch (WebServiceException ex)
				{
					Log.Error("Error loading watchlist: {0}", ex);
				}
			}
		}

		private async Task LoadSubItemProgress()
		{
			var tvClient = Mvx.IoCProvider.Resolve<TVApiClient>();

			try
			{
				var items = (await tvClient.GetItemsAsync(SubItemIds, s_progressFields, false)).OK.Items;

				// The results are matched to SubItems by position, so the update runs only when
				// the counts agree; on a mismatch the old progress is kept.
				if (items.Count == SubItems.Count)
				{
					for (int i = 0; i < SubItems.Count; i++)
					{
						var item = items[i];
						var duration = item.Duration ?? 0;
						SubItems[i].Progress = CalculateProgress(item.Progress, duration);
					}
				}
			}
			catch (Exception ex)
			{
				Log.Error("Error loading items progress: {0}", ex);
			}
		}

		private static readonly ReadOnlyCollection<string> s_currentSubItemField = new List<string> {
			"currentSubItem" }.ToReadOnlyCollection();

		private async Task LoadCurrentSubItem()
		{
			var tvClient = Mvx.IoCProvider.Resolve<TVApiClient>();

			try
			{
				// The server's current sub item is used when set; otherwise the first sub item id
				// is used, so PlayCurrentItem starts from the beginning of the list.
				var item = (await tvClient.GetItemAsync(Id, s_currentSubItemField, true)).OK;
				if (item.CurrentSubItem != null)
					CurrentSubItemId = item.CurrentSubItem;
				else
					CurrentSubItemId = SubItemIds?.First();
			}
			catch (WebServiceException ex)
			{
				Log.Error("Error loading item progress: {0}", ex);
			}
		}

		/// <summary>
		/// Seconds become whole minutes by Math.Round, which rounds halves to even: 90 s gives 2m
		/// and 150 s also gives 2m. 3700 s gives 62 minutes, shown as "1h 2m"; 3600 s gives "1h "
		/// with a trailing space; anything under 30 s rounds to 0 minutes and is shown as "1m";
		/// exactly 0 gives an empty string.
		/// </summary>
		private string FormatDuration(int duration)
		{
			var durationStr = "";
			if (duration == 0)
				return durationStr;

			// Seconds to minutes (rounding)
			var hours = 0;
			var mins = (int) Math.Round(duration / 60.0);

			// Minutes to hours
			if (mins >= 60)
			{
				hours = (int) Math.Floor(mins / 60.0);
				mins -= hours * 60;
				durationStr = hours + "h ";
			}

			// Handle any leftover minutes.
			if (mins > 0)
			{
				durationStr += mins + "m";
			}
			else if (hours == 0)
			{
				// Under a minute, round to 1m
				durationStr = "1m";
			}
			return durationStr;
		}

		private void SetFormattedDuration(int duration) => FormattedDuration = FormatDuration(duration);

		private static float CalculateProgress(ProgressDto progress, int duration)
		{
			// Only progress of kind "time" counts, and it becomes a fraction of the duration: 300
			// out of 1200 gives 0.25. Any other kind, a null progress or a zero duration gives 0,
			// which also avoids dividing by zero.
			if (progress != null && progress.Kind == "time" && duration != 0)
				return progress.Value.Value / (float) duration;
			else
				return 0f;
		}

		/// <summary>
		/// Converts the fraction back to the same units as Duration, truncating: 0.25 × 1200 gives
		/// 300.
		/// </summary>
		private int GetProgressValue() => (int) (Progress * Duration);

		private void PlayVideo(string itemId, string itemTitle, int progressValue, int duration,
			ReadOnlyCollection<PlaylistItem> playlist)
		{
			var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
			var authManager = Mvx.IoCProvider.Resolve<Lorvinix.Mobile.Accounts.AuthenticationManager>();

			// Check if we should show rating modal.
			var shouldShowRatingModal = !HasUserRating && authManager.IsSignedIn;

			int progress;
			// Progress within 5 of the end restarts playback: with a duration of 1200, a progress
			// of 1196 exceeds 1195, so playback starts at 0.
			if (progressValue > duration - 5)
			{
				// Item progress exceeds duration of video, play from start.
				Log.Warn("Progress for item {0} is near or exceeds duration of video; playing from start.", itemId);
				progress = 0;
			}
			else
			{
				progress = progressValue;
			}

			// Ask to play this item with the specified progress.
			messenger.Publish(new PlayVideoMessage(this, new PlaylistItem(itemId, itemTitle, Id, progress), RateCurrentItem, shouldShowRatingModal, playlist));
		}

		private void Dismiss()
		{
			Close(this);
		}

		private static readonly Logger Log = LogManager.GetLogger("ItemDetailsViewModel");

		private void OnIsKidsModeChanged(object sender, EventArgs args)
		{
			RaisePropertyChanged(nameof(IsKidsMode));
		}

		private void OnInAppProductReceived(object sender, PropertyChangedEventArgs e)
		{
			// Start also calls this with null args to pick up a product the manager already has.
			// SubItems are assigned here, after the product is known, so that purchasable sub
			// items appear together with their product.
			var skuId = ProductInfo.SkuId;
			if (skuId != null && m_productManager.InAppProductBySku.ContainsKey(skuId))
			{
				SubItems = m_tvApiSubItems;
				InAppProduct = m_productManager.InAppProductBySku[skuId];

				// The storefront from the item's own product info is copied onto the product
				// returned by the manager.
				InAppProduct.Storefront = ProductInfo.Storefront;
			}
		}

		private void OnPurchaseFinished(object sender, PropertyChangedEventArgs e)
		{
			// IsPurchasing mirrors the manager's flag in reverse: it stays true until the manager
			// reports PurchaseFinished.
			IsPurchasing = !m_productManager.PurchaseFinished;
		}

		private readonly AnalyticsService m_analyticsService;
		private readonly KidsModeService m_kidsModeService;
		private readonly ProductManagerBase m_productManager;
		private readonly WatchlistService m_watchlistService;
		private float m_progress;
		private string m_coverUrl;
		private string m_bigCoverUrl;
		private string m_formattedDuration;
		private float m_rating;
		[CanBeNull] private bool? m_isInWatchlist;
		[CanBeNull] private ReadOnlyCollection<SubItemViewModel> m_subItems;
		[CanBeNull] private IEnumerable<IGrouping<string, SubItemViewModel>> m_groupedSubItems;
		private ProductInfo m_productInfo;
		[CanBeNull] private InAppProduct m_inAppProduct;
		private bool m_isPurchasing;
		/// <summary>
		/// Keeps the loaded sub items until a product answer arrives, because LoadSubItems
		/// postpones assigning SubItems for purchasable items.
		/// </summary>
		[CanBeNull] private ReadOnlyCollection<SubItemViewModel> m_tvApiSubItems;
	}
}
