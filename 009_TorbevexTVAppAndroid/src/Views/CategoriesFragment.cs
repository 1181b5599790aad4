/*
 * Shows the categories view model as a vertical RecyclerView of rows, each row holding a title and
 * its own horizontal RecyclerView of cover images. The fragment feeds the vertical adapter from
 * ViewModel.Items, feeds it again whenever Items changes, and reloads the view model when
 * IsKidsMode changes. Each row's HorizontalAdapter is told its row index at bind time, so a cover
 * click carries both indices up through ItemSelected to VerticalAdapter, which looks the item up
 * and runs the category's SelectItemCommand. Per-row subscriptions to each category's Items let
 * one row refresh without rebinding the whole list.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Com.Android.Volley.Toolbox;
using Torbevex.TVApp.Core;
using Libronix.Utility;
using Libronix.Utility.Logging;
using Lorvinix.Mobile;
using Lorvinix.Mobile.ViewModels;
using Lorvinix.Mobile.ViewModels.Android;
using Lorvinix.Mobile.ViewModels.Util;
using MvvmCross;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using MvvmCross.WeakSubscription;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using RecyclerView = Android.Support.V7.Widget.RecyclerView;

namespace Torbevex.TVApp.Android.Views
{
	/// <summary>
	/// Presented inside the activity hosting MainViewModel, replacing the content of content_frame.
	/// </summary>
	[OurMvxOwnedViewModelFragment]
	[MvxFragmentPresentation(
		ActivityHostViewModelType = typeof(Core.ViewModels.MainViewModel),
		FragmentContentId = Resource.Id.content_frame),
	Register("torbevex.tvapp.android.views.CategoriesFragment")]
	[MvxViewFor(typeof(Core.CategoriesViewModel))]
	public class CategoriesFragment : ViewModelFragment<Core.CategoriesViewModel>
	{
		private LinearLayoutManager m_verticalLayoutManager;
		private VerticalAdapter m_verticalAdapter;
		/// <summary>
		/// Holds the fragment's two view-model subscriptions; it is replaced on every OnCreateView
		/// and released in OnDestroy.
		/// </summary>
		private Disposables m_fragmentDisposables;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			this.EnsureBindingContextIsSet();
			var view = this.BindingInflate(Resource.Layout.CategoriesFragment, null);

			// Vertical and not reversed, so the first category is at the top.
			m_verticalLayoutManager = new LinearLayoutManager(Activity, (int)Orientation.Vertical, false);
			m_verticalAdapter = new VerticalAdapter(Activity);
			// Seeds the adapter with the current list; later replacements arrive through
			// OnVerticalItemsChanged.
			m_verticalAdapter.SetItems(ViewModel.Items);

			var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.CategoriesRecyclerView);
			recyclerView.SetLayoutManager(m_verticalLayoutManager);
			recyclerView.SetAdapter(m_verticalAdapter);

			// Weak subscriptions keep the view model from holding this fragment alive; they are
			// disposed when the view is created again or in OnDestroy, not OnDestroyView.
			DisposableUtility.Dispose(ref m_fragmentDisposables);
			m_fragmentDisposables = new Disposables
			{
				ViewModel.WeakSubscribe(() => ViewModel.Items, OnVerticalItemsChanged),
				ViewModel.WeakSubscribe(() => ViewModel.IsKidsMode, OnIsKidsModeChanged),
			};

			return view;
		}

		public override void OnStart()
		{
			base.OnStart();

			ViewModel.TrackView();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();

			DisposableUtility.Dispose(ref m_fragmentDisposables);
		}

		/// <summary>
		/// Replaces the whole list and calls NotifyDataSetChanged, so every visible row is bound
		/// again.
		/// </summary>
		private void OnVerticalItemsChanged(object sender, PropertyChangedEventArgs e) =>
			m_verticalAdapter.SetItems(ViewModel.Items);

		/// <summary>
		/// Either direction of the change triggers a reload; if Load replaces Items, the new list
		/// reaches the adapter through OnVerticalItemsChanged.
		/// </summary>
		private void OnIsKidsModeChanged(object sender, PropertyChangedEventArgs args) =>
			ViewModel.Load();

		private static readonly Logger Log = LogManager.GetLogger(typeof(CategoriesFragment).Name);

		/// <summary>
		/// Represents a full list of items, with each item of the list containing a corresponding horizontally - scrolling list of items.
		/// </summary>
		private class VerticalAdapter : RecyclerView.Adapter
		{
			private readonly global::Android.App.Activity m_activity;

			/// <summary>
			/// The full list of items to be represented, with each item containing a corresponding horizontally - scrolling list of items.
			/// </summary>
			private ReadOnlyCollection<CategoryInfoViewModel> m_verticalItems;

			/// <summary>
			/// The RecyclerView containing this adapter.
			/// </summary>
			private RecyclerView m_verticalRecyclerView;

			/// <summary>
			/// Collects one ItemSelected subscription per created row and one Items subscription
			/// per bind; all of them are released together in Dispose.
			/// </summary>
			private Disposables m_verticalDisposables;

			public VerticalAdapter(global::Android.App.Activity activity)
			{
				m_activity = activity;
				// Starts empty so ItemCount is 0 before the first SetItems.
				m_verticalItems = ListUtility.CreateReadOnlyCollection<CategoryInfoViewModel>();
				m_verticalDisposables = new Disposables();
			}

			public override int ItemCount => m_verticalItems.Count;

			public void SetItems(ReadOnlyCollection<CategoryInfoViewModel> items)
			{
				// A null list is treated as empty, so ItemCount and OnBindViewHolder never read a
				// null collection.
				m_verticalItems = items ?? ListUtility.CreateReadOnlyCollection<CategoryInfoViewModel>();
				NotifyDataSetChanged();
			}

			public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
			{
				var model = m_verticalItems[position];

				var viewHolder = (VerticalViewHolder)holder;
				viewHolder.TitleView.Text = model.Title;

				var horizontalAdapter = (HorizontalAdapter)viewHolder.RecyclerView.GetAdapter();
				// Rows are recycled, so the row index has to be set on every bind; otherwise a
				// click would report the index of the category the holder showed before.
				horizontalAdapter.SetPositionInVerticalAdapter(position);
				horizontalAdapter.SetItems(model.Items);
				// Each bind replaces the row's subscription from its previous bind; the live ones
				// are released when the adapter is disposed.
				viewHolder.ItemsSubscription?.Dispose();
				// The subscription is kept on the holder so the next bind of the same holder can
				// dispose it before subscribing to its new category.
				m_verticalDisposables.Add(viewHolder.ItemsSubscription = model.WeakSubscribe(() => model.Items, OnHorizontalItemsChanged));
			}

			public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
			{
				var view = m_activity.LayoutInflater.Inflate(Resource.Layout.CategoryRow, parent, false);
				var horizontalAdapter = new HorizontalAdapter(m_activity);
				// Subscribed once per created holder rather than per bind, because the horizontal
				// adapter stays with its holder through recycling.
				m_verticalDisposables.Add(horizontalAdapter.WeakSubscribe<HorizontalAdapter, HorizontalAdapter.Position>(
					nameof(HorizontalAdapter.ItemSelected), OnItemSelected));
				var titleView = view.FindViewById<TextView>(Resource.Id.CategoryTitle);
				var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.ItemsRecyclerView);
				recyclerView.SetAdapter(horizontalAdapter);
				// Each row gets its own horizontal layout manager, since a layout manager serves a
				// single RecyclerView.
				recyclerView.SetLayoutManager(new LinearLayoutManager(m_activity, (int)Orientation.Horizontal, false));

				return new VerticalViewHolder(view, titleView, recyclerView);
			}

			public override void OnAttachedToRecyclerView(RecyclerView recyclerView)
			{
				base.OnAttachedToRecyclerView(recyclerView);

				// Kept so OnHorizontalItemsChanged can find a row's holder from its adapter
				// position.
				m_verticalRecyclerView = recyclerView;
			}

			protected override void Dispose(bool disposing)
			{
				base.Dispose(disposing);

				DisposableUtility.Dispose(ref m_verticalDisposables);
			}

			private void OnHorizontalItemsChanged(object sender, PropertyChangedEventArgs e)
			{
				var categoryViewModel = (CategoryInfoViewModel)sender;
				var verticalIndex = m_verticalItems.IndexOf(categoryViewModel);
				// Only a row that is currently laid out has a holder; for any other row the lookup
				// gives null and nothing is updated, since that row's next bind reads model.Items
				// anyway.
				var verticalViewHolder = (VerticalViewHolder)m_verticalRecyclerView.FindViewHolderForAdapterPosition(verticalIndex);

				if (verticalViewHolder != null)
					((HorizontalAdapter)verticalViewHolder.RecyclerView.GetAdapter()).SetItems(categoryViewModel.Items);
			}

			private void OnItemSelected(object sender, GenericEventArgs<HorizontalAdapter.Position> e)
			{
				// Example: a click on the third cover of the second row arrives as VerticalIndex 1
				// and HorizontalIndex 2, selecting m_verticalItems[1].Items[2].
				var category = m_verticalItems[e.Value.VerticalIndex];
				var item = category.Items[e.Value.HorizontalIndex];

				// The selected item is passed as the command parameter.
				category.SelectItemCommand.TryExecute(item);
			}

			private class VerticalViewHolder : RecyclerView.ViewHolder
			{
				public TextView TitleView;
				public RecyclerView RecyclerView;
				/// <summary>
				/// Subscription to the bound category's Items from the latest bind; null until the
				/// holder is first bound.
				/// </summary>
				public IDisposable ItemsSubscription;

				public VerticalViewHolder(View view, TextView titleView, RecyclerView recyclerView) : base(view)
				{
					TitleView = titleView;
					RecyclerView = recyclerView;
				}
			}
		}

		private class HorizontalAdapter : RecyclerView.Adapter
		{
			private readonly global::Android.App.Activity m_activity;
			/// <summary>
			/// Resolved from the MvvmCross IoC container once per adapter and shared by all its
			/// covers.
			/// </summary>
			private readonly Com.Android.Volley.Toolbox.ImageLoader m_imageLoader;

			/// <summary>
			/// The position of this adapter, in terms of the vertical list's adapter.
			/// </summary>
			private int m_verticalPosition;

			// Since it's a horizontal list, "items" refers to the horizontal items of this category

			/// <summary>
			/// A list of items to be horizontally represented.
			/// </summary>
			private ReadOnlyCollection<ItemInfoViewModel> m_horizontalItems;

			/// <summary>
			/// Holds one click subscription per created cover holder.
			/// </summary>
			private Disposables m_horizontalDisposables;

			public HorizontalAdapter(global::Android.App.Activity activity)
			{
				m_activity = activity;
				m_horizontalItems = ListUtility.CreateReadOnlyCollection<ItemInfoViewModel>();
				m_imageLoader = Mvx.IoCProvider.Resolve<ImageLoader>();
				m_horizontalDisposables = new Disposables();
			}

			/// <summary>
			/// Sets the position of this adapter in the vertical list.
			/// </summary>
			public void SetPositionInVerticalAdapter(int position) =>
				m_verticalPosition = position;

			public void SetItems(ReadOnlyCollection<ItemInfoViewModel> items)
			{
				m_horizontalItems = items ?? ListUtility.CreateReadOnlyCollection<ItemInfoViewModel>();
				NotifyDataSetChanged();
			}

			public override int ItemCount => m_horizontalItems.Count;

			public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int horizontalPosition)
			{
				var viewHolder = (HorizontalViewHolder)holder;
				var model = m_horizontalItems[horizontalPosition];

				var cover = viewHolder.CoverImage;
				var badge = viewHolder.BadgeImage;
				var layout = viewHolder.Layout;
				var priceText = viewHolder.PriceText;

				// Keeps the cover's aspect ratio at the row's fixed height: a 300 px high layout
				// with a model of Width 200 and Height 300 gives 300 * (200 / 300.0) = 200 px. The
				// double cast avoids integer division, which would give 0 here.
				var imageWidth = (int)(layout.LayoutParameters.Height * (model.Width / (double)model.Height));
				layout.LayoutParameters.Width = imageWidth + 15; // adding 15 for margin

				// The index is stored in the Tag because OnClick receives only the view; it is
				// rewritten on each bind so a recycled cover reports its current position.
				cover.Tag = horizontalPosition;
				cover.SetScaleType(ImageView.ScaleType.CenterCrop);
				cover.SetImageUrl(model.CoverUrl, m_imageLoader);
				// Invisible rather than Gone, so the badge and price keep their space and covers
				// line up whether or not they are shown.
				badge.Visibility = model.BadgeVisible ? ViewStates.Visible : ViewStates.Invisible;
				priceText.Visibility = model.PriceVisible ? ViewStates.Visible : ViewStates.Invisible;
				priceText.Text = model.PriceText;
			}

			public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
			{
				var view = m_activity.LayoutInflater.Inflate(Resource.Layout.CategoryImage, parent, false);
				var coverImage = view.FindViewById<NetworkImageView>(Resource.Id.CoverImage);
				var badgeImage = view.FindViewById<ImageView>(Resource.Id.BadgeImage);
				var priceText = view.FindViewById<TextView>(Resource.Id.PriceText);
				var layout = view.FindViewById<FrameLayout>(Resource.Id.content);

				var viewHolder = new HorizontalViewHolder(view, coverImage, badgeImage, priceText, layout);
				// Subscribed once per holder, since the handler reads the position from the Tag at
				// click time.
				m_horizontalDisposables.Add(viewHolder.CoverImage.WeakSubscribe(nameof(NetworkImageView.Click), OnClick));
				return viewHolder;
			}

			/// <summary>
			/// Raised with the clicked cover's position in both lists; VerticalAdapter subscribes
			/// to it in OnCreateViewHolder.
			/// </summary>
			public event EventHandler<GenericEventArgs<Position>> ItemSelected;

			protected override void Dispose(bool disposing)
			{
				base.Dispose(disposing);

				DisposableUtility.Dispose(ref m_horizontalDisposables);
			}

			private void OnClick(object sender, EventArgs e)
			{
				// The sender is the cover that was clicked, carrying its horizontal index in its
				// Tag.
				var cover = (ImageView)sender;
				var position = new Position
				{
					HorizontalIndex = (int)cover.Tag,
					VerticalIndex = m_verticalPosition,
				};

				ItemSelected.Raise(this, new GenericEventArgs<Position>(position));
			}

			/// <summary>
			/// Represents the location of an item in both the vertical and horizontal adapters.
			/// </summary>
			public class Position
			{
				public int HorizontalIndex;
				public int VerticalIndex;
			}
		}

		/// <summary>
		/// Keeps the views found once at creation so each bind avoids repeated FindViewById
		/// lookups.
		/// </summary>
		private class HorizontalViewHolder : RecyclerView.ViewHolder
		{
			public NetworkImageView CoverImage;
			public ImageView BadgeImage;
			public TextView PriceText;
			/// <summary>
			/// The frame whose width is set on each bind to follow the cover's aspect ratio.
			/// </summary>
			public FrameLayout Layout;

			public HorizontalViewHolder(View itemView,
				NetworkImageView coverImage,
				ImageView badgeImage,
				TextView priceText,
				FrameLayout layout) : base(itemView)
			{
				CoverImage = coverImage;
				BadgeImage = badgeImage;
				Layout = layout;
				PriceText = priceText;
			}
		}
	}
}
