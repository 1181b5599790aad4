/*
 * Shows the details of one item: a header with cover image, title, duration, description, rating
 * bar, watchlist and purchase buttons, above a list of sub-items grouped under titled headers.
 * OnCreateView wires the widgets by hand, fills them from the view model, and subscribes weakly to
 * view-model properties and to messenger messages; every subscription, including those of the list
 * rows, goes into one shared Disposables set that is released on re-creation and in OnDestroy.
 * Rating and watchlist clicks are published as messages, and OnSetRating and OnSetWatchlist apply
 * matching messages back to the view model. SetPurchaseOrPlay chooses between play and purchase
 * controls and runs again whenever product or purchasing state changes.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using Torbevex.TVApp.Core;
using OurResources = Torbevex.TVApp.Core.OurResources;
using Torbevex.TVApp.Core.ViewModels;
using Java.Lang;
using Libronix.Utility;
using Libronix.Utility.Logging;
using Lorvinix.Mobile;
using Lorvinix.Mobile.Android;
using Lorvinix.Mobile.ViewModels;
using Lorvinix.Mobile.ViewModels.Android;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MvvmCross.WeakSubscription;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Com.Android.Volley.Toolbox;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace Torbevex.TVApp.Android.Views
{
	/// <summary>
	/// Presented into content_frame of the MainViewModel view and added to the back stack, so Back
	/// returns to the previous screen.
	/// </summary>
	[Register("torbevex.tvapp.android.views.ItemDetailsFragment")]
	[MvxViewFor(typeof(ItemDetailsViewModel))]
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, AddToBackStack = true)]
	[OurMvxOwnedViewModelFragment]
	public class ItemDetailsFragment : Lorvinix.Mobile.ViewModels.Android.ViewModelFragment<ItemDetailsViewModel>
	{
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			// Runs before BindingInflate, which inflates the root layout through the binding
			// context.
			this.EnsureBindingContextIsSet();

			var rootView = this.BindingInflate(Resource.Layout.ItemDetailsFragment, null);
			rootView.SetBackgroundColor(new Color(ContextCompat.GetColor(Context, Resource.Color.detailsbackground)));

			var list = rootView.FindViewById<ListView>(Resource.Id.detailsList);
			// The header is inflated with the plain inflater, so its widgets are filled by hand
			// below; as a ListView header it scrolls together with the sub-item rows.
			var headerView = inflater.Inflate(Resource.Layout.ItemDetailsHeader, null, false);
			list.AddHeaderView(headerView);

			m_coverImageView = headerView.FindViewById<NetworkImageView>(Resource.Id.coverImageView);

			var titleText = headerView.FindViewById<TextView>(Resource.Id.titleText);
			var durationText = headerView.FindViewById<TextView>(Resource.Id.durationText);
			var descriptionText = headerView.FindViewById<TextView>(Resource.Id.descriptionText);

			m_watchlistButton = headerView.FindViewById<Button>(Resource.Id.watchlistButton);
			m_watchlistButton.Click += OnClickWatchlistButton;

			m_largePlayButton = headerView.FindViewById<ImageView>(Resource.Id.playButton);

			m_purchaseButton = headerView.FindViewById<Button>(Resource.Id.purchaseButton);
			m_purchaseButton.Click += OnClickPurchaseButton;
			m_loadingIndicator = headerView.FindViewById<ProgressBar>(Resource.Id.purchaseLoadingIndicator);

			m_ratingBar = headerView.FindViewById<RatingBar>(Resource.Id.ratingBar);
			m_ratingBar.RatingBarChange += OnRatingBarChange;

			m_ratingText = headerView.FindViewById<TextView>(Resource.Id.ratingText);
			// Default caption; UpdateRatingVisibility shows it only while Rating is negative.
			m_ratingText.Text = OurResources.NotEnoughRatingsCaption;

			m_coverImageView.SetImageUrl(ViewModel.BigCoverUrl, Mvx.IoCProvider.Resolve<ImageLoader>());
			// Tapping the cover plays the item; SetPurchaseOrPlay disables the cover while a
			// purchase is offered.
			m_coverImageView.Click += OnClickPlayCurrentItem;

			titleText.Text = ViewModel.Title;

			descriptionText.Text = ViewModel.Description;

			durationText.Text = ViewModel.FormattedDuration;
			// An empty formatted duration hides the field with Gone, so it takes no space.
			if (durationText.Text.Length == 0)
				durationText.Visibility = ViewStates.Gone;

			m_progressBar = headerView.FindViewById<ProgressBar>(Resource.Id.progressBar);
			// The progress bar is shown only for a single item without sub-items and with a
			// positive duration; OnProgressChanged updates it only while visible.
			if (ViewModel.SubItemIds == null && ViewModel.Duration > 0)
				m_progressBar.Visibility = ViewStates.Visible;

			// OnCreateView can run again for the same instance, so the earlier subscriptions are
			// released first; otherwise they would keep writing into the previous view's widgets.
			DisposableUtility.Dispose(ref m_disposables);
			m_disposables = new Disposables
			{
				ViewModel.WeakSubscribe(() => ViewModel.GroupedSubItems, OnItemsChanged),
				ViewModel.WeakSubscribe(() => ViewModel.Rating, OnRatingChanged),
				ViewModel.WeakSubscribe(() => ViewModel.Progress, OnProgressChanged),
				ViewModel.WeakSubscribe(() => ViewModel.IsKidsMode, OnIsKidsModeChanged),
				ViewModel.WeakSubscribe(() => ViewModel.InAppProduct, OnProductChanged),
				ViewModel.WeakSubscribe(() => ViewModel.ProductInfo, OnProductChanged),
				ViewModel.WeakSubscribe(() => ViewModel.IsPurchasing, OnIsPurchasingChanged),
				ViewModel.WeakSubscribe(() => ViewModel.IsInWatchlist, UpdateWatchlistText),
				Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<SetRatingMessage>(OnSetRating),
				Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ItemWatchlistActionMessage>(OnSetWatchlist)
            };

			// The adapter adds its row subscriptions to the same Disposables set, so they are
			// released together with these.
			m_detailsItemAdapter = new DetailsItemAdapter(Activity, m_disposables, ViewModel);
			m_detailsItemAdapter.SetItems(ViewModel.GroupedSubItems);
			list.Adapter = m_detailsItemAdapter;

			headerView.AddOnLayoutChangeListener(new LayoutChangeListener());

			// Kids mode switched on since the last view creation set m_invalidated; the fragment
			// then pops itself off the back stack. An empty back stack throws instead, since no
			// entry could be popped.
			if (m_invalidated)
			{
				if (FragmentManager.BackStackEntryCount <= 0)
					throw new AssertionError("Empty back stack while in ItemDetailsFragment");
				FragmentManager.PopBackStack();
				m_invalidated = false;
			}

			SetPurchaseOrPlay();

			// Required for OnCreateOptionsMenu to be called for this fragment.
			SetHasOptionsMenu(true);

			return rootView;
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			// Order 90 places the item within the menu; c_shareItemId is what
			// OnOptionsItemSelected matches.
			var item = menu.Add(c_menuGroupId, c_shareItemId, 90, OurResources.ShareViewTitle);
			item.SetIcon(Resource.Drawable.Share);
			item.SetShowAsAction(ShowAsAction.IfRoom);
			base.OnCreateOptionsMenu(menu, inflater);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == c_shareItemId)
			{
				// Without a URL or share description the selection is still reported as handled,
				// but nothing is shared.
				if (ViewModel.Url == null || ViewModel.ShareDescription == null)
					return true;
				var sendIntent = new Intent();
				sendIntent.SetAction(Intent.ActionSend);
				sendIntent.SetType("text/plain");
				sendIntent.PutExtra(Intent.ExtraSubject, ViewModel.ShareDescription);
				sendIntent.PutExtra(Intent.ExtraText, ViewModel.Url);
				// Sends the description as subject and the URL as text through the system chooser,
				// titled with the URL.
				StartActivity(Intent.CreateChooser(sendIntent, ViewModel.Url));
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		public override void OnStart()
		{
			base.OnStart();
			// The first start only records that the view was loaded; every later start, such as on
			// returning to this fragment, refreshes the progress.
			if (!m_hasLoadedView)
				m_hasLoadedView = true;
			else
				ViewModel.RefreshProgress();

			ViewModel.TrackView();
			UpdateWatchlistVisibility();
			// Null arguments are fine here because UpdateWatchlistText reads only the view model.
			UpdateWatchlistText(null, null);
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			// The null-conditional skips the dismiss when no view model is attached.
			ViewModel?.DismissCommand.Execute(null);
			DisposableUtility.Dispose(ref m_disposables);
		}

		private void OnSetRating(SetRatingMessage message)
		{
			// Only ratings 1 to 5 are applied; 0, negatives and values such as 6 are logged and
			// dropped.
			if (message.Rating <= 0 || message.Rating > 5)
			{
				Log.Warn("Not setting out-of-range rating {0}", message.Rating);
				return;
			}
			// Messages for other items are ignored.
			if (message.ItemId == ViewModel.Id)
				ViewModel.RateCurrentItem(message.Rating);
		}

		private void OnSetWatchlist(ItemWatchlistActionMessage message)
		{
			// Messages for other items are ignored, as in OnSetRating.
			if (message.ItemId == ViewModel.Id)
				ViewModel.IsInWatchlist = message.Action == ItemWatchlistActionMessage.WatchlistAction.Add;
		}

		private void OnRatingChanged(object sender, EventArgs e)
		{
			m_ratingBar.Rating = ViewModel.Rating;

			var progressDrawable = m_ratingBar.ProgressDrawable;
			ColorFilter filter = null;
			var goldColor = new Color(ContextCompat.GetColor(Context, Resource.Color.goldStar));
			var greyColor = new Color(ContextCompat.GetColor(Context, Resource.Color.greyStar));

			// With a layered drawable only the top layer, the filled stars, is tinted with
			// SrcAtop; otherwise the whole drawable is tinted with SrcIn. A user's own rating is
			// grey, a positive rating without one is gold.
			if (progressDrawable is LayerDrawable layerDrawable)
			{
				progressDrawable = layerDrawable.GetDrawable(layerDrawable.NumberOfLayers - 1);
				if (ViewModel.HasUserRating)
					filter = new PorterDuffColorFilter(greyColor, PorterDuff.Mode.SrcAtop);
				else if (ViewModel.Rating > 0)
					filter = new PorterDuffColorFilter(goldColor, PorterDuff.Mode.SrcAtop);
			}
			else
			{
				if (ViewModel.HasUserRating)
					filter = new PorterDuffColorFilter(greyColor, PorterDuff.Mode.SrcIn);
				else if (ViewModel.Rating > 0)
					filter = new PorterDuffColorFilter(goldColor, PorterDuff.Mode.SrcIn);
			}

			// When neither case applies no filter is set, so any earlier filter remains.
			if (filter != null)
				progressDrawable.SetColorFilter(filter);

			UpdateRatingVisibility();
		}

		private void OnRatingBarChange(object sender, RatingBar.RatingBarChangeEventArgs e)
		{
			// Only a change the user made is published, not OnRatingChanged setting the bar
			// programmatically. The cast truncates, so 3.5 is sent as 3.
			if (e.FromUser)
				Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new SetRatingMessage(this, ViewModel.Id, ViewModel.Title, (int) m_ratingBar.Rating, false));
			UpdateRatingVisibility();
		}

		private void UpdateRatingVisibility()
		{
			// Invisible rather than Gone keeps the caption's space; a Rating of 0 or more hides
			// it.
			m_ratingText.Visibility = ViewModel.Rating < 0 ? ViewStates.Visible : ViewStates.Invisible;
		}

		private void OnProgressChanged(object sender, EventArgs e)
		{
			// Progress is scaled by 100, so 0.42 becomes 42.
			if (m_progressBar.Visibility == ViewStates.Visible)
				m_progressBar.Progress = (int) (ViewModel.Progress * 100);
		}

		private void OnClickPlayCurrentItem(object sender, EventArgs e)
		{
			ViewModel.PlayCurrentItem();
		}

		private void OnItemsChanged(object sender, PropertyChangedEventArgs e)
		{
			m_detailsItemAdapter.SetItems(ViewModel.GroupedSubItems);
		}

		private void OnIsKidsModeChanged(object sender, PropertyChangedEventArgs args)
		{
			// True once kids mode is on; switching it off again before the view is re-created
			// clears the flag.
			m_invalidated = ViewModel.IsKidsMode; // it will be popped
			UpdateWatchlistVisibility();
		}

		private void OnClickWatchlistButton(object sender, EventArgs e)
		{
			// Publishes the opposite of the current state; the view model changes only when
			// OnSetWatchlist receives the message. The button is visible only while IsInWatchlist
			// has a value.
			Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ItemWatchlistActionMessage(this, ViewModel.Id, ViewModel.IsInWatchlist.Value ? ItemWatchlistActionMessage.WatchlistAction.Remove : ItemWatchlistActionMessage.WatchlistAction.Add));
		}

		private void UpdateWatchlistText(object sender, PropertyChangedEventArgs args)
		{
			// An unknown state leaves the text and icon unchanged.
			if (ViewModel.IsInWatchlist.HasValue)
			{
				if (ViewModel.IsInWatchlist.Value)
				{
					m_watchlistButton.Text = OurResources.RemoveWatchlistText;
					m_watchlistButton.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.Remove, 0, 0, 0);
				}
				else
				{
					m_watchlistButton.Text = OurResources.AddWatchlistText;
					m_watchlistButton.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.Add, 0, 0, 0);
				}
			}
			UpdateWatchlistVisibility();
		}

		private void UpdateWatchlistVisibility()
		{
			var settings = Mvx.IoCProvider.IoCConstruct<SettingsViewModel>();
            // Shown only when the item supports a watchlist and its state is known; otherwise
            // Gone.
            m_watchlistButton.Visibility = ViewModel.HasWatchlist && ViewModel.IsInWatchlist.HasValue
				? ViewStates.Visible : ViewStates.Gone;
		}

		private void OnClickPurchaseButton(object sender, EventArgs e)
		{
			// MakePurchase runs only if the user confirms the dialog showing the title and US
			// dollar amount.
			Mvx.IoCProvider.Resolve<IUserInteraction>().Confirm($"Purchase \"{ViewModel.Title}\" for {ViewModel.ProductInfo.UsDollarDisplayAmount}?",
				ViewModel.MakePurchase);
		}

		private void OnIsPurchasingChanged(object sender, EventArgs e)
		{
			// While purchasing, the button is darkened and disabled and the spinner shows;
			// afterwards SetPurchaseOrPlay decides how the button looks.
			if (ViewModel.IsPurchasing)
			{
				m_loadingIndicator.Visibility = ViewStates.Visible;
				m_purchaseButton.Background.SetColorFilter(
					new Color(ContextCompat.GetColor(Context, Resource.Color.darkgrey)),
					PorterDuff.Mode.Multiply);
				m_purchaseButton.Enabled = false;
			}
			else
			{
				m_loadingIndicator.Visibility = ViewStates.Gone;
				m_purchaseButton.Background.SetColorFilter(null);
				SetPurchaseOrPlay();
			}
		}

		protected void OnProductChanged(object sender, PropertyChangedEventArgs e)
		{
			SetPurchaseOrPlay();

			// Rows show their play buttons by product id, so they are redrawn as well.
			m_detailsItemAdapter.NotifyDataSetChanged();
		}

		private void SetPurchaseOrPlay()
		{
			// Content may not be purchased, ensure it is playable before showing a buy button
			var productId = ViewModel.ProductInfo.SkuId ?? ViewModel.SubItems?.Select(x => x.ProductInfo.SkuId).FirstOrDefault();
			if (productId == null)
			{
				m_largePlayButton.Visibility = ViewStates.Visible;
				m_purchaseButton.Visibility = ViewStates.Gone;
                m_coverImageView.Enabled = true; // allow play on click

				return;
			}
			// If a product id exists but InAppProduct is still null, the controls keep their
			// current state until OnProductChanged runs again.
			if (ViewModel.InAppProduct != null)
			{
				m_largePlayButton.Visibility = ViewStates.Gone;
				m_coverImageView.Enabled = false;

				// The price is formatted as currency in the product's own locale.
				var price = ViewModel.InAppProduct.Price.ToString("C", CultureInfo.GetCultureInfo(ViewModel.InAppProduct.LocaleCode));
				m_purchaseButton.Text = $"{OurResources.PurchaseCaption} {price}";

				m_purchaseButton.Visibility = ViewStates.Visible;
				m_purchaseButton.Enabled = true;
			}
		}

		private static readonly Logger Log = LogManager.GetLogger(nameof(ItemDetailsFragment));
		private const int c_menuGroupId = 0;
		private const int c_shareItemId = 2;
		/// <summary>
		/// Distinguishes the first OnStart from later ones.
		/// </summary>
		private bool m_hasLoadedView;
		private RatingBar m_ratingBar;
		private Button m_watchlistButton;
		private ProgressBar m_progressBar;
		private TextView m_ratingText;
		private DetailsItemAdapter m_detailsItemAdapter;
		private Disposables m_disposables;
		/// <summary>
		/// Set by OnIsKidsModeChanged and acted on and cleared in OnCreateView.
		/// </summary>
		private bool m_invalidated;
		private ImageView m_largePlayButton;
		private Button m_purchaseButton;
		private ProgressBar m_loadingIndicator;
		private NetworkImageView m_coverImageView;

		/// <summary>
		/// Flattens the groups into one position range, with group headers and item rows kept in
		/// two dictionaries keyed by position.
		/// </summary>
		private class DetailsItemAdapter : BaseAdapter
		{
			public DetailsItemAdapter(Activity activity, Disposables disposables, ItemDetailsViewModel parentViewModel)
			{
				m_activity = activity;
				m_disposables = disposables;
				m_groups = new Dictionary<int, SubItemGroup>();
				m_groupItems = new Dictionary<int, SubItemViewModel>();
				m_parentViewModel = parentViewModel;
			}

			/// <summary>
			/// Each header takes one position and is followed by its items. Groups A with two items
			/// and B with one give A at 0, items at 1 and 2, B at 3 and its item at 4. Positions
			/// only increase, so Add never meets a duplicate key; a null sequence gives an empty
			/// list.
			/// </summary>
			public void SetItems(IEnumerable<IGrouping<string, SubItemViewModel>> groups)
			{
				m_groups.Clear();
				m_groupItems.Clear();

				int position = 0;
				foreach (var group in groups.EmptyIfNull())
				{
					var subItems = group.ToList().AsReadOnly();
					m_groups.Add(position, new SubItemGroup(group.Key, subItems));
					foreach (var item in subItems)
					{
						position++;
						m_groupItems.Add(position, item);
					}
					position++;
				}
				NotifyDataSetChanged();
			}

			/// <summary>
			/// Headers plus items; in the example above, 2 + 3 = 5.
			/// </summary>
			public override int Count => m_groups.Count + m_groupItems.Count;

			public override Java.Lang.Object GetItem(int position)
			{
				// A position missing from the item dictionary is a header position, so it falls
				// back to the group.
				var item = m_groupItems.GetValueOrDefault(position) as object
					?? m_groups[position];
				return new DotNetJavaObject<object>(item);
			}

			public override long GetItemId(int position)
			{
				return position;
			}

			/// <summary>
			/// Each call inflates a new row and does not reuse convertView; the local handler
			/// captures this row's item.
			/// </summary>
			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				SubItemViewModel item = m_groupItems.GetValueOrDefault(position);

				void onClickPlayButton(object sender, EventArgs e)
				{
					item.PlayCommand.TryExecute(null);
				}

				View view;
				if (item != null)
				{
					view = m_activity.LayoutInflater.Inflate(Resource.Layout.ItemDetailsItem, parent, false);

					var titleText = view.FindViewById<TextView>(Resource.Id.titleText);
					var playButton = view.FindViewById<ImageButton>(Resource.Id.playButton);
					var durationText = view.FindViewById<TextView>(Resource.Id.durationText);
					var progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);

					var layout = view.FindViewById<RelativeLayout>(Resource.Id.labelLayout);
					var parameters = layout.LayoutParameters;
					// The label area takes half the list's width.
					parameters.Width = parent.Width / 2;
					layout.LayoutParameters = parameters;

					titleText.Text = item.EpisodeTitle;
					durationText.Text = item.FormattedDuration;
					progressBar.Progress = (int) (item.Progress * 100);
					// The subscription goes into the fragment's shared Disposables. It replaces the
					// one from the position's previous view; the live ones are released when the
					// fragment is destroyed.
					m_rowSubscriptions.GetValueOrDefault(position)?.Dispose();
					// The subscription goes into the fragment's shared Disposables set. It
					// replaces the one from this position's previous view, and the live ones are
					// released when the fragment is destroyed.
					m_disposables.Add(m_rowSubscriptions[position] = item.WeakSubscribe(() => item.Progress, (sender, e) => progressBar.Progress = (int) (item.Progress * 100)));

					playButton.Click += onClickPlayButton;

					var productId = m_parentViewModel.ProductInfo.SkuId ?? item.ProductInfo.SkuId;
					// The play button shows only when neither the parent item nor this sub-item
					// has a SKU.
					playButton.Visibility = productId == null ? ViewStates.Visible : ViewStates.Gone;
				}
				else
				{
					view = m_activity.LayoutInflater.Inflate(Resource.Layout.ItemDetailsGroupHeader, parent, false);
					// Reached only for header positions, which SetItems put into m_groups.
					view.FindViewById<TextView>(Resource.Id.titleText).Text = m_groups[position].Title;
				}

				return view;
			}

			private readonly Activity m_activity;
			private readonly Disposables m_disposables;
			private readonly Dictionary<int, SubItemGroup> m_groups;
			private readonly Dictionary<int, SubItemViewModel> m_groupItems;
			/// <summary>
			/// Holds the latest progress subscription for each position.
			/// </summary>
			private readonly Dictionary<int, IDisposable> m_rowSubscriptions = new Dictionary<int, IDisposable>();
			private readonly ItemDetailsViewModel m_parentViewModel;
		}

		/// <summary>
		/// Header entry for one group; GetView reads only its Title.
		/// </summary>
		private class SubItemGroup
		{
			public SubItemGroup(string title, ReadOnlyCollection<SubItemViewModel> items)
			{
				Title = title;
				Items = items;
			}

			public string Title;
			public ReadOnlyCollection<SubItemViewModel> Items;
		}

		/// <summary>
		/// Once the cover image first has a width, the cover layout is set to that width. The flag
		/// limits this to one change, since setting LayoutParameters requests another layout that
		/// calls back here.
		/// </summary>
		private class LayoutChangeListener : Java.Lang.Object, View.IOnLayoutChangeListener
		{
			public void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
			{
				var imageView = v.FindViewById<NetworkImageView>(Resource.Id.coverImageView);
				var coverLayout = v.FindViewById<ViewGroup>(Resource.Id.coverLayout);

				if (imageView.Width > 0 && !m_updatedLayoutParameters)
				{
					ViewGroup.LayoutParams parameters = coverLayout.LayoutParameters;
					parameters.Width = imageView.Width;
					coverLayout.LayoutParameters = parameters;

					m_updatedLayoutParameters = true;
				}
			}

			bool m_updatedLayoutParameters;
		}
	}
}
