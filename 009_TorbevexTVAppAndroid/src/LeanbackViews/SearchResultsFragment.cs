/*
 * Leanback search screen bound to a SearchResultsViewModel. Typed or submitted queries go straight
 * into the view model's SearchText. The view model's Items feed a single list row through an
 * MvvmCross object adapter, whose change event retitles that row's header. Item clicks run the
 * view model's select command, and a successful speech activity result sets the query. A delayed
 * caller started in OnStart hides the speech orb. The adapters exist only after OnViewModelSet,
 * and OnDestroy detaches the change handler and cancels the delayed call.
 */
using Android.Content;
using Android.Runtime;
using Android.Support.V17.Leanback.App;
using Android.Support.V17.Leanback.Widget;
using Android.Widget;
using Torbevex.TVApp.Core;
using OurResources = Torbevex.TVApp.Core.OurResources;
using Torbevex.TVApp.Core.ViewModels;
using Lorvinix.Mobile;
using Lorvinix.Mobile.Android;
using Lorvinix.Mobile.ViewModels.Android;
using Java.Lang;
using Libronix.Utility;
using Libronix.Utility.Logging;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Droid.Support.V17.Leanback.Adapters;
using MvvmCross.Droid.Support.V17.Leanback.Fragments;
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;

using Lorvinix.Mobile.ViewModels;

using Android.OS;

namespace Torbevex.TVApp.Android.LeanbackViews
{
	[MvvmCross.ViewModels.MvxViewFor (typeof(Torbevex.TVApp.Core.SearchResultsViewModel))]
	[MvxFragmentPresentation(ActivityHostViewModelType = typeof (Core.ViewModels.MainViewModel), FragmentContentId = Resource.Id.content_frame, AddToBackStack = true)]
	[OurMvxOwnedViewModelFragment]
	[Register("torbevex.tvapp.android.leanbackviews.SearchResultsFragment")]
	public partial class SearchResultsFragment : MvxSearchSupportFragment, SearchSupportFragment.ISearchResultProvider
	{
		// MARK: Constants

		const int c_requestSpeech = 16;
		/// <summary>
		/// System feature name checked in OnCreate to set m_isAmazonFireTV.
		/// </summary>
		const string c_amazonFireTVFeature = "amazon.hardware.fire_tv";

		// MARK: Public methods

		public new SearchResultsViewModel ViewModel
		{
			get { return (SearchResultsViewModel) base.ViewModel; }
			set { base.ViewModel = value; }
		}

		public global::Android.Support.V17.Leanback.Widget.ObjectAdapter ResultsAdapter => m_adapter;

		/// <summary>
		/// Both query callbacks only push the text into the view model and report it as handled;
		/// results then reach the UI through the adapters.
		/// </summary>
		public bool OnQueryTextChange(string newQuery)
		{
			ViewModel.SearchText = newQuery;
			return true;
		}

		public bool OnQueryTextSubmit(string query)
		{
			ViewModel.SearchText = query;
			return true;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Registers this fragment as the result provider, so the search UI reads
			// ResultsAdapter from it.
			SetSearchResultProvider(this);

			m_isAmazonFireTV = Activity.PackageManager.HasSystemFeature(c_amazonFireTVFeature);

			// set custom speech recognizer by setting callback	
			SetSpeechRecognitionCallback(new SpeechRecognitionCallback(this));

			// hide speech orb in OnStart, when it is drawn
			m_hideSpeechOrb = new DelayedTaskCaller(TimeSpan.FromMilliseconds(500), HideSpeechOrb,
				TaskScheduler.FromCurrentSynchronizationContext());
		}

		public override void OnStart()
		{
			base.OnStart();

			// Each start asks the delayed caller set up in OnCreate to run HideSpeechOrb after its
			// 500 ms delay, on the synchronization context captured there.
			m_hideSpeechOrb?.CallSoon();
		}

		public override void OnViewModelSet()
		{
			base.OnViewModelSet();

			// The inner adapter reads count and items from the view model on each call, rather
			// than copying the list.
			m_searchResultsObjectAdapter = new SearchResultsObjectAdapter(ViewModel);
			m_searchResultsObjectAdapter.PresenterSelector = new SinglePresenterSelector(new ItemInfoTitlePresenter(Activity.LayoutInflater));
			m_searchResultsObjectAdapter.ItemsSource = ViewModel.Items;

			m_adapter = new ArrayObjectAdapter(new ListRowPresenter());
			// A single row with an empty header. SearchResultsObjectAdapter_DataSetChanged sets
			// its title once results change.
			m_adapter.Add(new ListRow(0, new HeaderItem(0, null), m_searchResultsObjectAdapter));
			SetOnItemViewClickedListener(new ItemViewClickedListener(ViewModel));

			m_searchResultsObjectAdapter.DataSetChanged += SearchResultsObjectAdapter_DataSetChanged;
		}

		public override void OnDestroy()
		{
			base.OnDestroy();

			// Detaches the header handler, so adapter changes no longer call into this destroyed
			// fragment.
			if (m_searchResultsObjectAdapter != null)
				m_searchResultsObjectAdapter.DataSetChanged -= SearchResultsObjectAdapter_DataSetChanged;

			if (m_hideSpeechOrb != null)
				m_hideSpeechOrb.Cancel();

			DisposableUtility.Dispose(ref m_disposables);
		}

		public override void OnActivityResult(int requestCode, int resultCode, Intent data)
		{
			// Only a successful result for the speech request code is used. Passing true makes
			// SetSearchQuery submit the recognized text as the query.
			if (requestCode == c_requestSpeech && resultCode == (int) global::Android.App.Result.Ok)
				SetSearchQuery(data, true);
		}

		// MARK: Private methods

		private void SearchResultsObjectAdapter_DataSetChanged(object sender, EventArgs e)
		{
			// Row 0 is the only row, added in OnViewModelSet. Before that, m_adapter is null and
			// nothing happens.
			var headerRow = m_adapter?.Size() > 0 ? (ListRow) m_adapter.Get(0) : null;

			if (headerRow != null)
			{
				// Blank search text gives an empty header. Otherwise the header shows the
				// no-results caption when Items is null or empty, and the results caption when it
				// isn't.
				headerRow.HeaderItem = !ViewModel.SearchText.IsNullOrWhiteSpace() ? new HeaderItem(0,
					ViewModel.Items.IsNullOrEmpty() ? OurResources.SearchNoResultsText : OurResources.SearchResultsText) :
					new HeaderItem(0, null);

				// The header object was replaced in place, so the outer adapter must be told that
				// row 0 changed for it to redraw.
				m_adapter.NotifyArrayItemRangeChanged(0, 1);
			}
		}

		bool HasPermission(string permission)
		{
			return Activity.PackageManager.CheckPermission(permission, Activity.PackageName) ==
				global::Android.Content.PM.Permission.Granted;
		}

		// MARK: Member variables

		bool m_isAmazonFireTV;
		DelayedTaskCaller m_hideSpeechOrb;
		ArrayObjectAdapter m_adapter;
		Disposables m_disposables;
		SearchResultsObjectAdapter m_searchResultsObjectAdapter;

		static readonly Logger Log = LogManager.GetLogger("SearchResultsFragment");

		class SearchResultsObjectAdapter : MvxBaseObjectAdapter
		{
			public SearchResultsObjectAdapter(SearchResultsViewModel viewModel)
			{
				m_viewModel = viewModel;
			}

			public override Java.Lang.Object Get(int index)
			{
				// A new wrapper is created on every Get; index must be below Size().
				return new DotNetJavaObject<ItemInfoViewModel>(m_viewModel.Items[index]);
			}

			public override int Size()
			{
				return m_viewModel.Items.Count;
			}

			readonly SearchResultsViewModel m_viewModel;
		}

		class ItemViewClickedListener : Java.Lang.Object, IOnItemViewClickedListener
		{
			public ItemViewClickedListener(SearchResultsViewModel viewModel)
			{
				m_viewModel = viewModel;
			}

			public void OnItemClicked(Presenter.ViewHolder itemViewHolder, Java.Lang.Object item,
				RowPresenter.ViewHolder rowViewHolder, Row row)
			{
				var itemInfo = (item as DotNetJavaObject<ItemInfoViewModel>)?.DotNetObject;
				// Clicks on objects that aren't wrapped item view models, or on items without an
				// Id, do nothing.
				if (itemInfo?.Id != null)
					m_viewModel.SelectItemCommand.Execute(itemInfo);
			}

			readonly SearchResultsViewModel m_viewModel;
		}

		class SpeechRecognitionCallback : Java.Lang.Object, ISpeechRecognitionCallback
		{
			public SpeechRecognitionCallback(SearchResultsFragment fragment) => m_fragment = fragment;

			public void RecognizeSpeech()
			{
			}

			readonly SearchResultsFragment m_fragment;
		}
	}
}
