/*
 * A details screen for an item view model, built on a Leanback row adapter. The first row is a
 * details overview row with the cover image, the description and the action buttons; list rows of
 * grouped sub-items follow it. OnCreate and OnViewModelSet build that first row, and
 * OnViewModelSet then subscribes to view model property changes and messenger messages, holding
 * them in m_disposables until OnDestroy. Clicking an action either calls the view model, opens a
 * flipper dialog for rating or purchase, or publishes a watchlist message whose arrival updates
 * the label. Whether ProductInfo carries a SkuId decides whether the buttons offer purchase or
 * play and rate.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V17.Leanback.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Widget;
using Com.Android.Volley.Toolbox;
using Torbevex.TVApp.Core;
using Torbevex.TVApp.Core.ViewModels;
using Libronix.Utility;
using Libronix.Utility.IfNotNull;
using Libronix.Utility.Logging;
using Lorvinix.Mobile.Android;
using Lorvinix.Mobile.Android.Views;
using Lorvinix.Mobile.ViewModels.Android;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MvvmCross.WeakSubscription;
using JObject = Java.Lang.Object;
using Action = Android.Support.V17.Leanback.Widget.Action;

namespace Torbevex.TVApp.Android.LeanbackViews
{
	[Register("torbevex.tvapp.android.leanbackviews.ItemDetailsFragment")]
	[MvxViewFor(typeof(ItemDetailsViewModel))]
	[MvxFragmentPresentation(ActivityHostViewModelType = typeof(MainViewModel), FragmentContentId = Resource.Id.content_frame, AddToBackStack = true)]
	[OurMvxOwnedViewModelFragment]
	public class ItemDetailsFragment : MvvmCross.Droid.Support.V17.Leanback.Fragments.MvxDetailsSupportFragment
	{
		/// <summary>
		/// Dialog tags, used again in OnDialogFragmentClosed to find the shown dialog by tag and
		/// dismiss it.
		/// </summary>
		const string c_ratingFragmentTag = "RatingFragment";
		const string c_purchaseFragmentTag = "PurchaseConfirmationFragment";

		/// <summary>
		/// Action ids that OnActionClicked compares against; each must stay distinct.
		/// </summary>
		const long c_actionPlay = 0;
		const long c_actionRate = 1;
		const long c_actionPurchase = 2;
		const long c_actionWatchlist = 3;

		/// <summary>
		/// Volley listener for the cover request, tied to one overview row. A failed request is
		/// ignored, so the row keeps whatever image it already had.
		/// </summary>
		private class DetailsOverviewRowImageListener : JObject, ImageLoader.IImageListener
		{
			private readonly Context m_context;
			private readonly DetailsOverviewRow m_row;

			public DetailsOverviewRowImageListener(Context context, DetailsOverviewRow row)
			{
				m_context = context;
				m_row  = row;
			}

			public void OnErrorResponse(Com.Android.Volley.VolleyError error)
			{
			}

			public void OnResponse(ImageLoader.ImageContainer response, bool isImmediate)
			{
				var bitmap = response.Bitmap; 
				// The positive-width check also keeps the ratio below from dividing by zero.
				if (bitmap != null && bitmap.Width > 0)
				{
					const int l_maxWidth = 500;
					// Caps the width at 500 and keeps the aspect ratio: a 1000x600 bitmap gives a
					// ratio of 0.5 and becomes 500x300, while a 300-wide bitmap gives a ratio of 1
					// and keeps its size.
					float ratio = Math.Min(bitmap.Width, l_maxWidth) / (float) bitmap.Width;
					var resizedBitmap = global::Android.Graphics.Bitmap.CreateScaledBitmap(bitmap, Convert.ToInt32(bitmap.Width * ratio), Convert.ToInt32(bitmap.Height * ratio), true);
					m_row.SetImageBitmap(m_context, resizedBitmap);
				}
			}
		}

		public new ItemDetailsViewModel ViewModel
		{
			get { return (ItemDetailsViewModel) base.ViewModel; }
			set { base.ViewModel = value; }
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// The selector picks a presenter by row class. ListRow is always registered, but
			// DetailsOverviewRow is registered only when a view model exists; otherwise
			// OnViewModelSet registers it.
			var presenterSelector = new ClassPresenterSelector();
			var listRowPresenter = new ListRowPresenter();
			presenterSelector.AddClassPresenter(Java.Lang.Class.FromType(typeof(ListRow)), listRowPresenter);
			var rowAdapter = new ArrayObjectAdapter(presenterSelector);
			
			if (ViewModel != null)
			{
				m_detailsOverviewRowPresenter =
					new FullWidthDetailsOverviewRowPresenter(new DetailsDescriptionPresenter(ViewModel, Resources));

				m_detailsOverviewRowPresenter.BackgroundColor = new global::Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color.TransparentCharcoal));

				m_detailsOverviewRowPresenter.ActionClicked += OnActionClicked;
				presenterSelector.AddClassPresenter(Java.Lang.Class.FromType(typeof(DetailsOverviewRow)), m_detailsOverviewRowPresenter);
				// Building the row also replaces m_actionAdapter and the action fields, which the
				// click and watchlist handlers use later.
				rowAdapter.Add(CreateDetailsOverviewRow(ViewModel, Activity));
			}
			Adapter = rowAdapter;
			ItemViewClicked += OnItemViewClicked;
		}

		public override void OnViewModelSet()
		{
			base.OnViewModelSet();
			// Replaces the overview row built in OnCreate with one built for the new view model.
			// This runs before the subscriptions are created, so the old row is not updated by
			// them. If OnCreate ran without a view model, the row's presenter is registered here.
			var rowAdapter = (ArrayObjectAdapter) Adapter;
			if (rowAdapter != null)
			{
				if (m_detailsOverviewRowPresenter == null)
				{
					m_detailsOverviewRowPresenter = new FullWidthDetailsOverviewRowPresenter(new DetailsDescriptionPresenter(ViewModel, Resources));
					m_detailsOverviewRowPresenter.BackgroundColor = new global::Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color.TransparentCharcoal));
					m_detailsOverviewRowPresenter.ActionClicked += OnActionClicked;
					((ClassPresenterSelector) rowAdapter.PresenterSelector).AddClassPresenter(Java.Lang.Class.FromType(typeof(DetailsOverviewRow)), m_detailsOverviewRowPresenter);
				}
				rowAdapter.Clear();
				rowAdapter.Add(CreateDetailsOverviewRow(ViewModel, Activity));
			}

			// These subscriptions live until OnDestroy disposes them.
			m_disposables = new Disposables
			{
				ViewModel.WeakSubscribe(() => ViewModel.GroupedSubItems, OnSubItemsChanged),
				ViewModel.WeakSubscribe(() => ViewModel.ProductInfo, OnProductChanged),
				ViewModel.WeakSubscribe(() => ViewModel.IsInWatchlist, UpdateWatchlistText),
				Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ClosedMessage>(OnDialogFragmentClosed),
				Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<SetRatingMessage>(OnSetRating),
				Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ConfirmPurchaseMessage>(OnConfirmPurchase),
				Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ItemWatchlistActionMessage>(OnSetWatchlist),
			};
		}

		/// <summary>
		/// Empty when the item has no watchlist or its watchlist state is not loaded yet (null).
		/// </summary>
		private string GetWatchlistText()
		{
			return ViewModel.HasWatchlist && ViewModel.IsInWatchlist.HasValue 
				? (ViewModel.IsInWatchlist.Value 
					? OurResources.RemoveWatchlistText 
					: OurResources.AddWatchlistText) 
				: "";
		}

		/// <summary>
		/// Looks up the watchlist action's slot so that only that one button is redrawn.
		/// </summary>
		private void UpdateWatchlistText(object sender, PropertyChangedEventArgs args)
		{
			var index = m_actionAdapter.IndexOf(m_watchlistAction);
			m_watchlistAction.Label1 = GetWatchlistText();
			m_actionAdapter.NotifyArrayItemRangeChanged(index, 1);
		}

		private void OnSetWatchlist(ItemWatchlistActionMessage message)
		{
			// Messages for other items are ignored, as in OnSetRating.
			if (message.ItemId != ViewModel.Id)
				return;
			ViewModel.IsInWatchlist = message.Action == ItemWatchlistActionMessage.WatchlistAction.Add;
			var index = m_actionAdapter.IndexOf(m_watchlistAction);
			m_watchlistAction.Label1 = GetWatchlistText();
			m_actionAdapter.NotifyArrayItemRangeChanged(index, 1);
		}

		/// <summary>
		/// The first start only marks the view as loaded; later starts, such as returning from the
		/// back stack, refresh the progress. Every start tracks a view.
		/// </summary>
		public override void OnStart()
		{
			base.OnStart();
			if (!m_hasLoadedView)
				m_hasLoadedView = true;
			else
				ViewModel.RefreshProgress();

			ViewModel.TrackView();
		}

		/// <summary>
		/// Unhooks ActionClicked from the kept presenter and disposes the property and messenger
		/// subscriptions.
		/// </summary>
		public override void OnDestroy()
		{
			base.OnDestroy();
			ViewModel?.DismissCommand.Execute(null);
			if (m_detailsOverviewRowPresenter != null)
				m_detailsOverviewRowPresenter.ActionClicked -= OnActionClicked;

			DisposableUtility.Dispose(ref m_disposables);
		}

		/// <summary>
		/// Rebuilds the sub-item rows below the overview row. Each grouping gets a header id
		/// counted from 0, and a null key is shown as the episodes caption. For example, groupings
		/// "Season 1" and "Season 2" become rows with ids 0 and 1.
		/// </summary>
		void OnSubItemsChanged(object sender, PropertyChangedEventArgs e)
		{
			var rowAdapter = (ArrayObjectAdapter) Adapter;
			if (rowAdapter == null)
				return;

			// The rows of an earlier grouping are removed first so they are not shown twice.
			foreach (var oldRow in Enumerable.Range(0, rowAdapter.Size()).Select(rowAdapter.Get).OfType<ListRow>().ToList())
				rowAdapter.Remove(oldRow);

			var headerId = 0;
			foreach (var grouping in ViewModel.GroupedSubItems.EmptyIfNull())
			{
				var header = new HeaderItem(headerId, grouping.Key ?? OurResources.EpisodesCaption);
				var subItemsRowAdapter = new ArrayObjectAdapter(new SubItemPresenter(Activity.LayoutInflater));
				// Sub-item view models are wrapped so the Java adapter can hold them;
				// OnItemViewClicked unwraps the same wrapper type.
				subItemsRowAdapter.AddAll(0, grouping.Select(x => new DotNetJavaObject<SubItemViewModel>(x)).ToList());
				rowAdapter.Add(new ListRow(headerId, header, subItemsRowAdapter));
				headerId++;
			}
		}

		/// <summary>
		/// Dispatches on the action id set in CreateDetailsOverviewRow.
		/// </summary>
		private void OnActionClicked(object sender, ActionClickedEventArgs e)
		{
			Action action = e.Action;
			
			if (action.Id == c_actionPlay)
			{
				ViewModel.PlayCurrentItem();
			}
			else if (action.Id == c_actionRate)
			{
				var bundle = new Bundle();
				bundle.PutString(RatingFragment.KeyRatingItemId, ViewModel.Id);
				bundle.PutString(RatingFragment.KeyRatingItemTitle, ViewModel.Title);
				bundle.PutBoolean(RatingFragment.KeyIsKidsMode, ViewModel.IsKidsMode);
				// The flipper dialog is told the type of its first page by its assembly-qualified
				// name. The tag lets the close handler find this dialog again.
				bundle.PutString(FragmentFlipperDialog.FirstFragmentTypeAssemblyQualifiedNameArgument, typeof(RatingFragment).AssemblyQualifiedName);

				var fragment = new FragmentFlipperDialog { Arguments = bundle };
				fragment.Show(Activity.SupportFragmentManager, c_ratingFragmentTag);
			}
			else if (action.Id == c_actionPurchase)
			{
				var bundle = new Bundle();
				// No item data goes into this bundle; confirmation comes back as a
				// ConfirmPurchaseMessage handled by OnConfirmPurchase.
				bundle.PutString("FirstFragmentType", typeof(PurchaseConfirmationFragment).AssemblyQualifiedName);

				var fragment = new FragmentFlipperDialog { Arguments = bundle };
				fragment.Show(Activity.SupportFragmentManager, c_purchaseFragmentTag);
			}
			else if (action.Id == c_actionWatchlist)
			{
				// Only publishes the change. The label is updated when the message comes back
				// through OnSetWatchlist, which also picks up changes made on other screens for
				// the same item. A state not yet loaded counts as not in the watchlist.
				Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(
					new ItemWatchlistActionMessage(this, ViewModel.Id, 
						ViewModel.IsInWatchlist == true
							? ItemWatchlistActionMessage.WatchlistAction.Remove
							: ItemWatchlistActionMessage.WatchlistAction.Add));
			}
		}

		/// <summary>
		/// Plays a clicked sub-item only when the item has no SkuId. Clicks on anything that is not
		/// a wrapped sub-item are ignored.
		/// </summary>
		private void OnItemViewClicked(object sender, EventArgs e)
		{
			var item = (e as BaseOnItemViewClickedEventArgs)?.Item as DotNetJavaObject<SubItemViewModel>;
			if (item != null)
				if (ViewModel.ProductInfo?.SkuId == null)
					item.DotNetObject.PlayCommand.Execute(null);
		}
		
		/// <summary>
		/// Requests the cover through the ImageLoader from the IoC container. If a container comes
		/// back, the row shows whatever bitmap it already holds at once, without scaling up; the
		/// listener later sets the resized image.
		/// </summary>
		private DetailsOverviewRow CreateDetailsOverviewRow(ItemDetailsViewModel viewModel, Context context)
		{
			var row = new DetailsOverviewRow(new DotNetJavaObject<ItemDetailsViewModel>(viewModel));
			var imageLoader = Mvx.IoCProvider.Resolve<ImageLoader>();
			var imageContainer = imageLoader?.Get(viewModel.BigCoverUrl, new DetailsOverviewRowImageListener(context, row));

			if (imageContainer != null)
			{
				row.ImageScaleUpAllowed = false;
				row.SetImageBitmap(context, imageContainer.Bitmap);
			}


			m_actionAdapter = new SparseArrayObjectAdapter();
			m_playAction = new PlaybackControlsRow.PlayPauseAction(context);
			m_playAction.Id = c_actionPlay;
			// The play button reads "Play all" only when sub-item ids exist; otherwise it keeps
			// its default label.
			if (!viewModel.SubItemIds.IsNullOrEmpty())
				m_playAction.Label1 = OurResources.PlayAllCaption;

			m_rateAction = new PlaybackControlsRow.MoreActions(context);
			m_rateAction.Id = c_actionRate;
			m_rateAction.Label1 = OurResources.RateCaption;

			m_purchaseAction = new PlaybackControlsRow.MoreActions(context);
			m_purchaseAction.Id = c_actionPurchase;
			m_purchaseAction.Label1 = OurResources.PurchaseCaption + " " + viewModel.ProductInfo.UsDollarDisplayAmount;

			m_watchlistAction = new PlaybackControlsRow.MoreActions(context);
			m_watchlistAction.Id = c_actionWatchlist;
			m_watchlistAction.Label1 = GetWatchlistText();

			SetPurchaseOrPlay();

			row.ActionsAdapter = m_actionAdapter;

			return row;
		}

		protected void OnProductChanged(object sender, PropertyChangedEventArgs e)
		{
			SetPurchaseOrPlay();
		}

		/// <summary>
		/// Clears the buttons and places them in consecutive slots. With no SkuId and a watchlist
		/// they are play 0, rate 1, watchlist 2; with a SkuId they are purchase 0, watchlist 1.
		/// Without a watchlist, the watchlist slot is left out.
		/// </summary>
		private void SetPurchaseOrPlay()
		{
			m_actionAdapter.Clear();
			if (ViewModel.ProductInfo?.SkuId == null)
			{
				m_actionAdapter.Set(0, m_playAction);
				m_actionAdapter.Set(1, m_rateAction);
				if (ViewModel.HasWatchlist)
					m_actionAdapter.Set(2, m_watchlistAction);
			}
			else
			{
				m_actionAdapter.Set(0, m_purchaseAction);
				if (ViewModel.HasWatchlist)
					m_actionAdapter.Set(1, m_watchlistAction);
			}
		}

		/// <summary>
		/// Only ratings from 1 to 5 are accepted; 0, negative values and values above 5 are logged
		/// and dropped.
		/// </summary>
		private void OnSetRating(SetRatingMessage message)
		{
			if (message.Rating <= 0 || message.Rating > 5)
			{
				Log.Warn("Not setting out-of-range rating {0}", message.Rating);
				return;
			}

			// There could be two detail fragments backed by the same VM (e.g., playPackage detail and parent package detail).
			// The message is checked to make sure it is for the right package. See GIANTSDK-461
			if (message.ItemId == ViewModel.Id)
				ViewModel.RateCurrentItem(message.Rating);
		}

		void OnConfirmPurchase(ConfirmPurchaseMessage message)
		{
			// Do the purchase
			ViewModel.MakePurchase();
		}

		/// <summary>
		/// Closes from either rating page dismiss the dialog under the rating tag, and closes from
		/// the purchase page dismiss the one under the purchase tag; messages from any other sender
		/// are ignored.
		/// </summary>
		void OnDialogFragmentClosed(ClosedMessage message)
		{
			// simply dismissing the dialog should pretty much work - if it's already dismissed, this silently does nothing
			if (message.Sender.GetType() == typeof(RatingFragment) || message.Sender.GetType() == typeof(ShareRatingFragment))
				Activity.SupportFragmentManager.FindFragmentByTag(c_ratingFragmentTag).IfNotNull(x => ((FragmentFlipperDialog) x).Dismiss());
			else if (message.Sender.GetType() == typeof(PurchaseConfirmationFragment))
				Activity.SupportFragmentManager.FindFragmentByTag(c_purchaseFragmentTag).IfNotNull(x => ((FragmentFlipperDialog) x).Dismiss());
		}

		/// <summary>
		/// Shared logger, used for rejected ratings.
		/// </summary>
		static readonly Logger Log = LogManager.GetLogger("ItemDetailsFragment");
		/// <summary>
		/// False until the first OnStart, which tells the first start apart from later ones.
		/// </summary>
		bool m_hasLoadedView;

		FullWidthDetailsOverviewRowPresenter m_detailsOverviewRowPresenter; // for unwiring events you need to keep a reference
		Disposables m_disposables;
		Action m_playAction;
		Action m_rateAction;
		Action m_purchaseAction;
		/// <summary>
		/// Its label follows IsInWatchlist through GetWatchlistText.
		/// </summary>
		Action m_watchlistAction;
		SparseArrayObjectAdapter m_actionAdapter;
		private ProgressBar m_loadingIndicator;
	}
}
