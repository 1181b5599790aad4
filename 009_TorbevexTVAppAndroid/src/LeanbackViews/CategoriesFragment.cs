/*
 * Builds a Leanback browse screen whose rows mirror the categories of a CategoriesViewModel,
 * followed by one settings row. Once the view model is set, weak subscriptions to its Items and
 * IsKidsMode properties either rebuild every row or swap the badge and reload the model. Each
 * category row gets its own subscription, which refills only that row's adapter. Clicks go back
 * into view models: category cards run their category's SelectItemCommand, settings cards toggle
 * sign-in or kids mode, and the search button asks the MvvmCross view dispatcher for the search
 * results view. Both groups of subscriptions are released in OnDestroy.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Support.V17.Leanback.Widget;
using Android.Support.V4.Content;
using Android.Support.V17.Leanback.App;
using Android.Support.V7.Widget;
using Android.OS;
using Android.Media;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Droid.Support.V17.Leanback.Presenter;
using MvvmCross.Droid.Support.V17.Leanback.Fragments;
using MvvmCross.Droid.Support.V17.Leanback.ViewModels;
using MvvmCross.ViewModels;
using Torbevex.TVApp.Core;
using OurResources = Torbevex.TVApp.Core.OurResources;
using Torbevex.TVApp.Core.ViewModels;
using Libronix.Utility;
using MvvmCross;
using Lorvinix.Mobile.ViewModels.Android;
using Lorvinix.Mobile.ViewModels;
using Lorvinix.Mobile.Android;
using MvvmCross.WeakSubscription;
using Torbevex.TVApi.Client;
using MvvmCross.Views;

namespace Torbevex.TVApp.Android.LeanbackViews
{
	[MvxViewFor (typeof (CategoriesViewModel))]
	[OurMvxOwnedViewModelFragment]
	[MvxFragmentPresentation (ActivityHostViewModelType = typeof (MainViewModel), FragmentContentId = Resource.Id.content_frame)]
	[global::Android.Runtime.Register ("torbevex.tvapp.android.leanbackviews.CategoriesFragment")]
	public class CategoriesFragment : MvxBrowseSupportFragment
	{
		#region New()

		public CategoriesFragment () : base ()
		{
		}

		#endregion

		/// <summary>
		/// Hides the base property with a typed cast, so getting it throws InvalidCastException if
		/// any other view model type has been set.
		/// </summary>
		public new CategoriesViewModel ViewModel {
			get { return (CategoriesViewModel)base.ViewModel; }
			set { base.ViewModel = value; }
		}

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			// The badge starts as the app icon and is swapped by OnIsKidsModeChanged whenever kids
			// mode flips.
			BadgeDrawable = ContextCompat.GetDrawable (Context, Resource.Drawable.AppIcon);

			BrandColor = new Color (ContextCompat.GetColor (Context, Resource.Color.colorPrimary));
			SearchAffordanceColor = new Color (ContextCompat.GetColor (Context, Resource.Color.TorbevexTvTeal));
			SetOnSearchClickedListener (new SearchClickedListener ());

			// The root adapter holds one ListRow per category plus the settings row, and
			// OnCategoriesViewModelItemsChanged clears and refills it.
			Adapter = new ArrayObjectAdapter (new ListRowPresenter ());
		}

		public override void OnViewModelSet ()
		{
			base.OnViewModelSet ();

			// Created here rather than in OnCreate because the listener keeps a reference to the
			// view model, which is only available at this point.
			OnItemViewClickedListener = new ItemViewClickedListener (ViewModel);
			
			m_disposables = new Disposables {
				ViewModel.WeakSubscribe (() => ViewModel.Items, OnCategoriesViewModelItemsChanged),
				ViewModel.WeakSubscribe (() => ViewModel.IsKidsMode, OnIsKidsModeChanged)
			};
		}

		private class ItemViewClickedListener : Java.Lang.Object, IOnItemViewClickedListener
		{
			private readonly CategoriesViewModel m_viewModel;

			public ItemViewClickedListener (CategoriesViewModel viewModel)
			{
				m_viewModel = viewModel;
			}

			#region IOnItemViewClickedListener implementation

			public void OnItemClicked (
				Presenter.ViewHolder itemViewHolder,
				Java.Lang.Object item,
				RowPresenter.ViewHolder rowViewHolder,
				Row row)
			{
				// Category cards use row.Id as an index into the view model's Items, which only
				// holds because each ListRow id is set to its position while the rows are built.
				if (item is DotNetJavaObject<ItemInfoViewModel>) {
					var itemInfoViewModel = ((DotNetJavaObject<ItemInfoViewModel>)item).DotNetObject;
					// Items whose Id is null are ignored, so clicking them does nothing.
					if (itemInfoViewModel != null && itemInfoViewModel.Id != null) {
						var categoryInfoViewModel = m_viewModel.Items[(int)row.Id];
						categoryInfoViewModel.SelectItemCommand.Execute (itemInfoViewModel);
					}
				} else if (item is DotNetJavaObject<SettingsArrayItem>) {
					var settingsArrayItem = ((DotNetJavaObject<SettingsArrayItem>)item).DotNetObject;
					var viewModel = settingsArrayItem.ViewModel;
					// One card serves both actions, and the current IsSignedIn value picks the
					// command.
					if (settingsArrayItem.Type == SettingsItemType.SignInOut) {
						if (viewModel.IsSignedIn) {
							viewModel.SignOutCommand.Execute (null);
						} else {
							viewModel.SignInCommand.Execute (null);
						}
					} else if (settingsArrayItem.Type == SettingsItemType.KidsMode) {
						// Flipping this property is what leads the settings view model to change
						// kids mode; the card itself is not rebound here.
						viewModel.IsKidsMode = !viewModel.IsKidsMode;
					}
				}
			}

			#endregion
		}

		/// <summary>
		/// Renders settings entries as square ImageCardViews that are m_size pixels on each side,
		/// with a title taken from the shared settings view model.
		/// </summary>
		class SettingsPresenter : Presenter
		{
			readonly Context m_context;
			readonly int m_size;

			public SettingsPresenter (Context context, int size)
			{
				m_context = context;
				m_size = size;
			}

			public override void OnBindViewHolder (ViewHolder viewHolder, Java.Lang.Object item)
			{
				// Assumes every item bound here wraps a SettingsArrayItem, because this presenter
				// is only attached to the settings row's adapter.
				var arrayItem = ((DotNetJavaObject<SettingsArrayItem>)item).DotNetObject;
				var viewModel = arrayItem.ViewModel;
				var cardView = (ImageCardView)viewHolder.View;
				cardView.MainImage = arrayItem.MainImage;
				cardView.SetMainImageDimensions (m_size, m_size);
				if (arrayItem.Type == SettingsItemType.SignInOut) {
					cardView.TitleText = viewModel.SignInOutText;
				} else if (arrayItem.Type == SettingsItemType.KidsMode) {
					cardView.TitleText = viewModel.KidsModeText;
				}
			}

			public override ViewHolder OnCreateViewHolder (ViewGroup parent)
			{
				ImageCardView cardView = new ImageCardView (m_context);
				return new ViewHolder (cardView);
			}

			public override void OnUnbindViewHolder (ViewHolder viewHolder)
			{
				// We don't need to do anything here
			}
		}

		private class SearchClickedListener : Java.Lang.Object, View.IOnClickListener
		{
			public void OnClick (View v)
			{
				var viewDispatcher = Mvx.IoCProvider.Resolve<IMvxViewDispatcher>();
				// Opens the search results view model with no parameters, going through the
				// IoC-resolved dispatcher.
				var request = new MvxViewModelRequest (typeof (SearchResultsViewModel), null, null);
				viewDispatcher.ShowViewModel (request);
			}
		}

		private void OnCategoriesViewModelItemsChanged (object sender, PropertyChangedEventArgs e)
		{
			var rootAdapter = (ArrayObjectAdapter)Adapter;
			rootAdapter.Clear ();
			// The subscriptions to the categories of an earlier build are released first.
			DisposableUtility.Dispose (ref m_categoryDisposables);
			m_categoryDisposables = new Disposables ();

			int rowIndex = 0;

			// rowIndex serves as both the header id and the row id, so category k ends up at root
			// position k, matching Items[k].
			foreach (var infoViewModel in ViewModel.Items) {
				var headerItem = new HeaderItem (rowIndex, infoViewModel.Title);

				var itemAdapter = new ArrayObjectAdapter (new ItemInfoPresenter (Activity.LayoutInflater));
				// A null or empty category is given one default ItemInfoViewModel, so its row
				// still shows a single card instead of vanishing; a category with 3 items gets 3
				// wrapped cards.
				itemAdapter.AddAll (0, (infoViewModel.Items.IsNullOrEmpty () ? ListUtility.CreateReadOnlyCollection (new ItemInfoViewModel[] { new ItemInfoViewModel () }) : infoViewModel.Items).Select (x => new DotNetJavaObject<ItemInfoViewModel> (x)).ToReadOnlyCollection ());
				rootAdapter.Add (new ListRow (rowIndex, headerItem, itemAdapter));

				// Add notifications
				m_categoryDisposables.Add (infoViewModel.WeakSubscribe (() => infoViewModel.Items, OnCategoryInfoViewModelItemsChanged));

				rowIndex++;
			}

			var settingsHeaderItem = new HeaderItem (rowIndex, OurResources.SettingsViewTitle);

			// Converts 150 dp to pixels for the current screen; at a density of 2.0 this gives
			// 300.
			int size = (int)TypedValue.ApplyDimension (ComplexUnitType.Dip, 150f, Resources.DisplayMetrics);
			var adapter = new ArrayObjectAdapter (new SettingsPresenter (Activity, size));

			// A fresh SettingsViewModel is built on each rebuild and shared by both settings
			// cards, so their titles and commands act on the same instance.
			var viewModel = Mvx.IoCProvider.IoCConstruct<SettingsViewModel> ();
			adapter.Add (new DotNetJavaObject<SettingsArrayItem> (new SettingsArrayItem (SettingsItemType.SignInOut, viewModel,
				ContextCompat.GetDrawable (Context, Resource.Drawable.SignInOutMainSettingImage).Mutate ())));
			// The kids mode card is only offered to accounts for which HasPlusSubscription is
			// true.
			if (viewModel.HasPlusSubscription) {
				adapter.Add (new DotNetJavaObject<SettingsArrayItem> (new SettingsArrayItem (SettingsItemType.KidsMode, viewModel,
					ContextCompat.GetDrawable (Context, Resource.Drawable.KidsModeMainSettingImage).Mutate ())));
			}

			rootAdapter.Add (new ListRow (rowIndex, settingsHeaderItem, adapter));

			rowIndex++;
		}

		private void OnCategoryInfoViewModelItemsChanged (object sender, PropertyChangedEventArgs e)
		{
			// A category that has left Items gives an IndexOf of -1 and is skipped. Otherwise its
			// row is found by the same position used when rows were built.
			var infoViewModel = (CategoryInfoViewModel)sender;
			int rowIndex = ViewModel.Items.IndexOf (infoViewModel);

			if (rowIndex >= 0) {
				var adapter = ((ArrayObjectAdapter)((ListRow)((ArrayObjectAdapter)Adapter).Get (rowIndex)).Adapter);
				adapter.Clear ();
				adapter.AddAll (0, (infoViewModel.Items.IsNullOrEmpty () ? ListUtility.CreateReadOnlyCollection (new ItemInfoViewModel[] { new ItemInfoViewModel () }) : infoViewModel.Items).Select (x => new DotNetJavaObject<ItemInfoViewModel> (x)).ToReadOnlyCollection ());
			}
		}

		private void OnIsKidsModeChanged (object sender, PropertyChangedEventArgs args)
		{
			// Shows the kids logo or the app icon to match the new mode, then reloads the
			// categories for that mode.
			BadgeDrawable = ContextCompat.GetDrawable (Context, ViewModel.IsKidsMode ? Resource.Drawable.LogoKids : Resource.Drawable.AppIcon);

			ViewModel.Load ();
		}

		public override void OnStart ()
		{
			base.OnStart ();
			// Reports a view each time the fragment starts, not just on first creation.
			ViewModel.TrackView ();
		}

		public override void OnDestroy ()
		{
			base.OnDestroy ();
			// Releases both the view model subscriptions and the per-category subscriptions, so
			// later property changes no longer reach this fragment.
			DisposableUtility.Dispose (ref m_disposables);
			DisposableUtility.Dispose (ref m_categoryDisposables);
		}

		private Disposables m_disposables;
		private Disposables m_categoryDisposables;
	}
}
