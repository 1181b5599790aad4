/*
 * Keeps a list of TV items that match the search text. Items are loaded page by page from the TV
 * API client whenever SearchText changes, at start-up, and on each connectivity change while a
 * network is present. Each search cancels the one before it through the shared
 * m_cancellationTokenSource field. Only the first page of a new search clears the old results.
 * Kids mode limits searches to the kids category, and selecting an item opens its details through
 * ViewModelUtility.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Torbevex.TVApi.Client;
using Torbevex.TVApp.Core.Amplitude;
using Libronix.Utility;
using Libronix.Utility.Logging;
using Libronix.Utility.Net;
using Lorvinix.Mobile;
using Lorvinix.Mobile.ViewModels;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.WeakSubscription;

namespace Torbevex.TVApp.Core
{
	/// <summary>
	/// Represents a view model for showing tv search results.
	/// </summary>
	public class SearchResultsViewModel
		: ListViewModelBase<ItemInfoViewModel>
	{
		public SearchResultsViewModel(
			INetworkConnectivityService networkConnectivityService,
			AnalyticsService analyticsService,
			KidsModeService kidsModeService)
			: base(null)
		{
			m_networkConnectivityService = networkConnectivityService;

			// The subscription object is kept in a field so it stays referenced for as long as the
			// view model does.
			m_networkSubscription = m_networkConnectivityService
				.WeakSubscribe(() => m_networkConnectivityService.ConnectivityType, OnConnectivityUpdated);

			m_analyticsService = analyticsService;
			m_kidsModeService = kidsModeService;

			// The view binds to the read-only wrapper while this class edits the underlying list,
			// and the handler raises Items and HasNoResults on every add or clear.
			m_searchResultItems = new ObservableCollectionEx<ItemInfoViewModel>();
			m_readOnlySearchResultItems = new ReadOnlyObservableCollection<ItemInfoViewModel>(m_searchResultItems);
			m_searchResultItems.CollectionChanged += Items_CollectionChanged;

			m_kidsModeService.WeakSubscribe(() => m_kidsModeService.IsKidsMode, OnIsKidsModeChanged);
		}

		/// <summary>
		/// The search text.
		/// </summary>
		public string SearchText
		{
			get { return m_searchText; }
			set
			{
				// Search runs only when SetPropertyField reports a change, so assigning the same
				// text again does not refetch.
				if (SetPropertyField(nameof(SearchText), value, ref m_searchText))
					Search();
			}
		}

		/// <summary>
		/// Indicates whether a search returned no items.
		/// </summary>
		public bool HasNoResults =>
			SearchText.IsNullOrEmpty() == false && Items.Count == 0;

		/// <summary>
		/// Gets the items.
		/// </summary>
		public override ReadOnlyCollection<ItemInfoViewModel> Items
		{
			get { return m_readOnlySearchResultItems; }
			// The list instance is fixed for the view model's lifetime, so results change only by
			// editing m_searchResultItems.
			protected set { throw new InvalidOperationException(); }
		}

		public override void Start()
		{
			base.Start();
			CheckNetworkConnectivity();
		}

		public async Task Search()
		{
			var tvClient = Mvx.IoCProvider.Resolve<TVApiClient>();

			using (StartNetworkWorking())
			using (StartWorking())
			{
				// Starting a new search cancels any running one. The older loop sees the cancelled
				// token when its pending page returns, and it stops without adding that page.
				if (m_cancellationTokenSource != null)
				{
					m_cancellationTokenSource.Cancel();
					m_cancellationTokenSource.Dispose();
				}

				m_cancellationTokenSource = new CancellationTokenSource();
				// The local copy lets this call tell at the end whether a newer search has
				// replaced the field in the meantime.
				var cts = m_cancellationTokenSource;
				var ct = cts.Token;
				if (!SearchText.IsNullOrWhiteSpace())
				{
					try
					{
						var searchText = SearchText.Trim();
						var pageToken = default(string);
						var firstPage = true;
						do
						{
							var response = await tvClient.GetItemsBySearchQueryAsync(
								searchText, pageToken: pageToken, parentCategoryId: m_kidsModeService.IsKidsMode ? KidsModeService.KidsCategoryId : null);

							if (response.OK == null || ct.IsCancellationRequested)
							{
								pageToken = null;
								break;
							}

							// Clearing waits for the first successful page, so the previous
							// results stay visible until new ones arrive. A search that is
							// cancelled or throws before that leaves them untouched.
							if (firstPage)
							{
								m_searchResultItems.Clear();
								firstPage = false;

								TrackSearch(searchText);
							}

							// Width, Height and CoverUrl come from the first cover, or 0 and null
							// when there are no covers. BigCoverUrl picks the narrowest cover
							// whose longer side exceeds 500. For covers 300x200, 800x450 and
							// 1200x675 it takes 800x450, and it falls back to the first cover when
							// none qualifies.
							m_searchResultItems.AddRange(response.OK.Items
								.Select(x => new ItemInfoViewModel
								{
									Id = x.Id,
									Title = x.Title,
									Width = x.Covers?.Select(cover => cover.Width).FirstOrDefault() ?? default,
									Height = x.Covers?.Select(cover => cover.Height).FirstOrDefault() ?? default,
									Description = x.Description,
									Duration = x.Duration ?? default,
									CoverUrl = x.Covers?.Select(cover => cover.Url).FirstOrDefault() ?? null,
									BigCoverUrl = x.Covers?.Where(cover => cover.Width > cover.Height ? cover.Width > 500 : cover.Height > 500).OrderBy(cover => cover.Width).Select(cover => cover.Url).FirstOrDefault()
											  ?? x.Covers?.Select(cover => cover.Url).FirstOrDefault() ?? null,
									SubItems = x.SubItems?.ToString(),
								}));
							pageToken = response.OK.NextPage;
						}
						while (pageToken != null && !ct.IsCancellationRequested);
					}
					catch (WebServiceException e)
					{
						Log.Error("Error searching: {0}", e);
						Mvx.IoCProvider.Resolve<IUserInteraction>()
							.Alert(OurResources.ErrorSearching);
					}
				}
				else
				{
					m_searchResultItems.Clear();
				}

				// Only the search that still owns the field disposes it and clears it. A
				// superseded search leaves the newer source alone, because its own source was
				// already disposed by the search that replaced it.
				if (cts == m_cancellationTokenSource)
				{
					m_cancellationTokenSource.Dispose();
					m_cancellationTokenSource = null;
				}
			}
		}

		/// <summary>
		/// Gets the network connectivity status.
		/// </summary>
		public bool HasNetworkConnectivity
		{
			get { return m_networkConnectivity; }
			private set
			{
				SetPropertyField(() => HasNetworkConnectivity, value, ref m_networkConnectivity);
			}
		}

		/// <summary>
		/// Gets whether kids mode is enabled.
		/// </summary>
		public bool IsKidsMode => m_kidsModeService.IsKidsMode;

		/// <summary>
		/// Gets the command for canceling a search.
		/// </summary>
		public ICommand CancelSearchCommand =>
			new MvxCommand(CancelSearch);

		protected override void SelectItemCore(ItemInfoViewModel item)
		{
			ViewModelUtility.ShowItemDetailsViewModel(item);
		}

		private void TrackSearch(string searchText)
		{
			// The text arrives trimmed, so blank and single-character queries are not reported to
			// analytics or Amplitude.
			if (!searchText.IsNullOrWhiteSpace() && searchText.Length > 1)
			{
				m_analyticsService.SendSearchPageInfo(searchText);

				var properties = new Dictionary<string, object>
				{
					{ "Query", searchText }
				};

				Amplitude.AmplitudeClient.SubmitEvent("Search - Searched", properties);
			}
		}

		/// <summary>
		/// Errors are caught here because an async void method has no caller to receive them.
		/// Without a network no search runs and the current results stay.
		/// </summary>
		private async void CheckNetworkConnectivity()
		{
			HasNetworkConnectivity = m_networkConnectivityService.ConnectivityType != NetworkConnectivityType.None;

			if (HasNetworkConnectivity)
			{
				try
				{
					await Search();
				}
				catch (Exception e)
				{
					Log.Error("Error searching: {0}", e);
				}
			}
		}

		private void OnConnectivityUpdated(object sender, EventArgs e)
		{
			CheckNetworkConnectivity();
		}

		/// <summary>
		/// The cancel command dismisses the search view by closing this view model.
		/// </summary>
		private void CancelSearch()
		{
			Close(this);
		}

		private void OnIsKidsModeChanged(object sender, EventArgs args)
		{
			RaisePropertyChanged(nameof(IsKidsMode));
		}

		private void Items_CollectionChanged(object sender,
			System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// HasNoResults is raised as well because it depends on Items.Count.
			RaisePropertyChanged(() => Items);
			RaisePropertyChanged(() => HasNoResults);
		}

		private static readonly Logger Log = LogManager.GetLogger(nameof(SearchResultsViewModel));

		private MvxNamedNotifyPropertyChangedEventSubscription<NetworkConnectivityType> m_networkSubscription;
		private INetworkConnectivityService m_networkConnectivityService;
		private readonly AnalyticsService m_analyticsService;
		private CancellationTokenSource m_cancellationTokenSource;
		private readonly ObservableCollectionEx<ItemInfoViewModel> m_searchResultItems;
		private readonly ReadOnlyObservableCollection<ItemInfoViewModel> m_readOnlySearchResultItems;
		private bool m_networkConnectivity;
		private string m_searchText;
		private readonly KidsModeService m_kidsModeService;
	}
}
