/*
 * Shows the search view model's results as a grid of cover images and titles. OnCreateView builds
 * a RecyclerView with a GridLayoutManager sized from the columns resource, a spacing decoration
 * and an adapter fed from ViewModel.Items. Weak property subscriptions refresh the adapter when
 * Items changes and mark the results stale when IsKidsMode changes, so the search runs again the
 * next time the view is created. The adapter stores each cell's position in its Tag and, on a tap,
 * passes the matching item to SelectItemCommand.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Com.Android.Volley.Toolbox;
using Torbevex.TVApp.Core;
using Torbevex.TVApp.Core.ViewModels;
using Libronix.Utility;
using Lorvinix.Mobile;
using Lorvinix.Mobile.ViewModels.Android;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using MvvmCross.WeakSubscription;
using Lorvinix.Mobile.ViewModels.Util;
using Java.Lang;

namespace Torbevex.TVApp.Android.Views
{
	[global::Android.Runtime.Register("torbevex/tvapp/android/views/SearchResultsFragment")]
	[MvvmCross.ViewModels.MvxViewFor(typeof(SearchResultsViewModel))]

	[MvxFragmentPresentation(ActivityHostViewModelType = typeof(MainViewModel), FragmentContentId = Resource.Id.content_frame, AddToBackStack = true)]
	[OurMvxOwnedViewModelFragment]
	public class SearchResultsFragment : ViewModelFragment<SearchResultsViewModel>
	{
		public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			// The binding context has to exist before BindingInflate uses it.
			this.EnsureBindingContextIsSet();

			var view = this.BindingInflate(Resource.Layout.search_results_fragment, container, false);
			view.SetBackgroundColor(new Color(ContextCompat.GetColor(Context, Resource.Color.app_background)));

			var resultsRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.contentRecyclerView);
			// The column count comes from resources and drives both the grid and the spacing
			// decoration, so the two stay in step.
			var columns = Resources.GetInteger(Resource.Integer.columns);
			m_gridLayoutManager = new GridLayoutManager(Activity, columns);
			resultsRecyclerView.SetLayoutManager(m_gridLayoutManager);
			var itemSpacingDecoration = new ItemSpacingDecoration(Activity, Resource.Dimension.carousel_item_spacing, columns);
			resultsRecyclerView.AddItemDecoration(itemSpacingDecoration);

			m_searchResultsAdapter = new SearchResultsAdapter(Activity, ViewModel);
			// Seeds the adapter with the current items; later replacements arrive through
			// OnItemsChanged.
			m_searchResultsAdapter.SetItems(ViewModel.Items);
			resultsRecyclerView.SetAdapter(m_searchResultsAdapter);

			// Both subscriptions are weak and live until the view is created again or OnDestroy,
			// not OnDestroyView, so they survive back-stack round trips.
			DisposableUtility.Dispose(ref m_fragmentDisposables);
			m_fragmentDisposables = new Disposables
			{
				ViewModel.WeakSubscribe(() => ViewModel.Items, OnItemsChanged),
				ViewModel.WeakSubscribe(() => ViewModel.IsKidsMode, OnIsKidsModeChanged)
			};

			// A kids-mode change only sets m_invalidated; the new search waits until the view is
			// next created, e.g. on return from the back stack, and runs once.
			if (m_invalidated)
			{
				m_invalidated = false;
				ViewModel.Search();
			}

			return view;
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			// The subscriptions end here rather than in OnDestroyView.
			DisposableUtility.Dispose(ref m_fragmentDisposables);
		}

		void OnIsKidsModeChanged(object sender, PropertyChangedEventArgs args)
		{
			m_invalidated = true;
		}

		void OnItemsChanged(object sender, PropertyChangedEventArgs e)
		{
			// Replaces the whole list and rebinds every cell; a null list becomes empty in
			// SetItems.
			m_searchResultsAdapter.SetItems(ViewModel.Items);
		}

		/// <summary>
		/// Adapter over a read-only list of item view models; each cell's Tag carries its position
		/// so a click can find its item.
		/// </summary>
		class SearchResultsAdapter : RecyclerView.Adapter
		{
			public SearchResultsAdapter(Activity activity, SearchResultsViewModel viewModel)
			{
				m_activity = activity;
				m_viewModel = viewModel;
				// Starts empty so ItemCount is 0 until SetItems is called.
				m_resultItems = ListUtility.CreateReadOnlyCollection<ItemInfoViewModel>();
				m_imageLoader = Mvx.IoCProvider.Resolve<ImageLoader>();
				m_disposables = new Disposables();
			}

			public override int ItemCount => m_resultItems.Count;

			public void SetItems(System.Collections.ObjectModel.ReadOnlyCollection<ItemInfoViewModel> items)
			{
				m_resultItems = items ?? ListUtility.CreateReadOnlyCollection<ItemInfoViewModel>();
				NotifyDataSetChanged();
			}

			public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
			{
				var itemViewModel = m_resultItems[position];
				var resultHolder = (SearchResultsViewHolder)holder;
				// OnClick reads this position; binding a recycled view overwrites it with the new
				// position.
				resultHolder.ItemView.Tag = position;
				resultHolder.TitleView.Text = itemViewModel.Title;
				resultHolder.CoverImageView.SetImageUrl(itemViewModel.CoverUrl, m_imageLoader);
			}

			public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
			{
				var view = m_activity.LayoutInflater.Inflate(Resource.Layout.fragment_search_grid_item, parent, false);

				var coverImageView = view.FindViewById<NetworkImageView>(Resource.Id.cover_image);
				var titleView = view.FindViewById<TextView>(Resource.Id.title);

				var viewHolder = new SearchResultsViewHolder(view, titleView, coverImageView);

				// The click handler is attached once per created holder, not per bind, and each
				// subscription is held in m_disposables until the adapter is disposed.
				m_disposables.Add(Lorvinix.Mobile.ViewModels.Util.EventUtility.WeakSubscribe(viewHolder.ItemView, nameof(View.Click), new EventHandler<System.EventArgs>(OnClick)));

				return viewHolder;
			}

			protected override void Dispose(bool disposing)
			{
				base.Dispose(disposing);
				DisposableUtility.Dispose(ref m_disposables);
			}

			void OnClick(object sender, System.EventArgs e)
			{
				var tag = ((View)sender).Tag;
				// A view that was never bound has no Tag, and its click is ignored.
				if (tag != null)
				{
					// Converts the Tag back to the position set in OnBindViewHolder.
					var itemViewModel = m_resultItems[(int)tag];
					ICommandUtility.TryExecute(m_viewModel.SelectItemCommand, itemViewModel);
				}
			}

			class SearchResultsViewHolder : RecyclerView.ViewHolder
			{
				public SearchResultsViewHolder(View view, TextView titleView, NetworkImageView coverImageView) : base(view)
				{
					TitleView = titleView;
					CoverImageView = coverImageView;
				}

				public TextView TitleView;
				public NetworkImageView CoverImageView;
			}

			readonly Activity m_activity;
			readonly SearchResultsViewModel m_viewModel;
			System.Collections.ObjectModel.ReadOnlyCollection<ItemInfoViewModel> m_resultItems;
			readonly ImageLoader m_imageLoader;
			Disposables m_disposables;
		}

		/// <summary>
		/// Gives every item the same spacing on the bottom, on the left and right when there is
		/// more than one column, and on top for items past the first row. With 3 columns and 16 px
		/// spacing, position 2 gets top 0 and position 3 gets top 16.
		/// </summary>
		public class ItemSpacingDecoration : RecyclerView.ItemDecoration
		{
			private readonly int m_itemSpacing;
			private readonly int m_columns;

			public ItemSpacingDecoration(int itemSpacing, int columns)
			{
				m_itemSpacing = itemSpacing;
				m_columns = columns;
			}

			/// <summary>
			/// Turns a dimension resource id into whole pixels before use.
			/// </summary>
			public ItemSpacingDecoration(Context context, int itemSpacingtId, int columns) : this(context.Resources.GetDimensionPixelSize(itemSpacingtId), columns)
			{
			}

			public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
			{
				base.GetItemOffsets(outRect, view, parent, state);

				int top = 0;
				// Positions 0 to columns-1 form the first row and get no top gap; NO_POSITION
				// (-1), for a view being removed, also gets none.
				if (parent.GetChildAdapterPosition(view) >= m_columns)
				{
					top = m_itemSpacing;
				}

				int left = 0;
				int right = 0;
				// A single column gets no side spacing.
				if (m_columns > 1)
				{
					left = m_itemSpacing;
					right = m_itemSpacing;
				}

				outRect.Set(left, top, right, m_itemSpacing);
			}
		}

		GridLayoutManager m_gridLayoutManager;
		SearchResultsAdapter m_searchResultsAdapter;
		Disposables m_fragmentDisposables;
		/// <summary>
		/// Set by a kids-mode change and cleared when OnCreateView searches again.
		/// </summary>
		bool m_invalidated;
	}
}
