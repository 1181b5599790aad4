// Stand-in for Android.Support.V17.Leanback.App (stubs/Android): the TV screens (browse, details, search, guided step, playback) as support fragments with plain views; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V17.Leanback.Widget;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;

namespace Android.Support.V17.Leanback.App
{
	/// <summary>A fragment with a badge and an optional search button ("search_orb").</summary>
	public class BrandedSupportFragment : Android.Support.V4.App.Fragment
	{
		private View.IOnClickListener m_searchListener;
		private View m_searchOrb;

		/// <summary>
		/// The badge is only stored in this stub and no view shows it, unlike Leanback, which draws
		/// the badge in the fragment's title view.
		/// </summary>
		public virtual Drawable BadgeDrawable { get; set; }

		/// <summary>
		/// The colour is only stored in this stub and the search button is never tinted with it,
		/// unlike Leanback, which colours the search orb with it.
		/// </summary>
		public virtual Color SearchAffordanceColor { get; set; }

		public virtual void SetOnSearchClickedListener(View.IOnClickListener listener)
		{
			m_searchListener = listener;
			if (m_searchOrb != null)
				m_searchOrb.Visibility = listener == null ? ViewStates.Gone : ViewStates.Visible;
		}

		/// <summary>The title bar: the search button.</summary>
		internal ViewGroup CreateTitleView(Context context)
		{
			var bar = new LinearLayout(context) { Orientation = Orientation.Horizontal };
			m_searchOrb = new ImageButton(context) { Id = DeviceHost.SyntheticId("search_orb"), Visibility = m_searchListener == null ? ViewStates.Gone : ViewStates.Visible };
			m_searchOrb.Click += (sender, e) => m_searchListener?.OnClick(m_searchOrb);
			bar.AddView(m_searchOrb);
			return bar;
		}
	}

	public class BaseSupportFragment : BrandedSupportFragment
	{
	}

	/// <summary>Rows of items under a title; a click on an item goes to OnItemViewClickedListener.</summary>
	public class BrowseSupportFragment : BaseSupportFragment
	{
		private ObjectAdapter m_adapter;
		private RowsView m_rows;

		public virtual ObjectAdapter Adapter
		{
			get => m_adapter;
			set
			{
				m_adapter = value;
				if (m_rows != null)
					m_rows.Rows = value;
			}
		}

		/// <summary>
		/// The brand colour is only stored in this stub and nothing is painted with it, unlike
		/// Leanback, which uses it as the background colour of the headers area.
		/// </summary>
		public virtual Color BrandColor { get; set; }

		public virtual IOnItemViewClickedListener OnItemViewClickedListener { get; set; }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var root = new LinearLayout(inflater.Context) { Orientation = Orientation.Vertical, Id = DeviceHost.SyntheticId("browse_frame") };
			root.AddView(CreateTitleView(inflater.Context));
			m_rows = new RowsView(inflater.Context, (holder, item, rowHolder, row) => OnItemViewClickedListener?.OnItemClicked(holder, item, rowHolder, row)) { Rows = m_adapter };
			root.AddView(m_rows);
			return root;
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();
			m_rows.Rows = null; // the rows let go of their adapters and item views
			m_rows = null;
		}
	}

	/// <summary>A details screen: rows (details overview, related items); a click on an item raises ItemViewClicked.</summary>
	public class DetailsSupportFragment : BaseSupportFragment
	{
		private ObjectAdapter m_adapter;
		private RowsView m_rows;

		public virtual ObjectAdapter Adapter
		{
			get => m_adapter;
			set
			{
				m_adapter = value;
				if (m_rows != null)
					m_rows.Rows = value;
			}
		}

		public event EventHandler<BaseOnItemViewClickedEventArgs> ItemViewClicked;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var root = new LinearLayout(inflater.Context) { Orientation = Orientation.Vertical, Id = DeviceHost.SyntheticId("details_frame") };
			m_rows = new RowsView(inflater.Context, (holder, item, rowHolder, row) => ItemViewClicked?.Invoke(this, new BaseOnItemViewClickedEventArgs(holder, item, rowHolder, row))) { Rows = m_adapter };
			root.AddView(m_rows);
			return root;
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();
			m_rows.Rows = null; // the rows let go of their adapters and item views
			m_rows = null;
		}
	}

	/// <summary>A search box ("lb_search_text_editor") whose text goes to the result provider, and the provider's result rows.</summary>
	public class SearchSupportFragment : Android.Support.V4.App.Fragment
	{
		private ISearchResultProvider m_provider;
		private IOnItemViewClickedListener m_itemClicked;
		private ISpeechRecognitionCallback m_speech;
		private EditText m_editor;
		private RowsView m_rows;

		public virtual void SetSearchResultProvider(ISearchResultProvider searchResultProvider)
		{
			m_provider = searchResultProvider;
			if (m_rows != null)
				m_rows.Rows = searchResultProvider?.ResultsAdapter;
		}

		public virtual void SetOnItemViewClickedListener(IOnItemViewClickedListener listener) => m_itemClicked = listener;

		/// <summary>
		/// If no callback is set, the speech button in this stub does nothing when clicked, unlike
		/// Leanback, which then runs its own speech recognizer.
		/// </summary>
		public virtual void SetSpeechRecognitionCallback(ISpeechRecognitionCallback callback) => m_speech = callback;

		public virtual void SetSearchQuery(string query, bool submit)
		{
			if (m_editor != null)
				m_editor.Text = query;
			else
				m_provider?.OnQueryTextChange(query);
			if (submit)
				m_provider?.OnQueryTextSubmit(query);
		}

		/// <summary>The query is the first recognised text of a speech result (extra "android.speech.extra.RESULTS").</summary>
		public virtual void SetSearchQuery(Intent intent, bool submit)
		{
			var results = intent?.Extras?.GetStringArrayList("android.speech.extra.RESULTS");
			if (results != null && results.Count != 0)
				SetSearchQuery(results[0], submit);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var context = inflater.Context;
			var root = new LinearLayout(context) { Orientation = Orientation.Vertical, Id = DeviceHost.SyntheticId("lb_search_frame") };
			var bar = new LinearLayout(context) { Orientation = Orientation.Horizontal };
			var orb = new ImageButton(context) { Id = DeviceHost.SyntheticId("lb_search_bar_speech_orb") };
			orb.Click += (sender, e) => m_speech?.RecognizeSpeech();
			bar.AddView(orb);
			m_editor = new EditText(context) { Id = DeviceHost.SyntheticId("lb_search_text_editor") };
			m_editor.TextChanged += (sender, e) => m_provider?.OnQueryTextChange(m_editor.Text);
			m_editor.EditorAction += (sender, e) => m_provider?.OnQueryTextSubmit(m_editor.Text);
			bar.AddView(m_editor);
			root.AddView(bar);
			m_rows = new RowsView(context, (holder, item, rowHolder, row) => m_itemClicked?.OnItemClicked(holder, item, rowHolder, row)) { Rows = m_provider?.ResultsAdapter };
			root.AddView(m_rows);
			return root;
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();
			m_rows.Rows = null; // the rows let go of their adapters and item views
			m_rows = null;
			m_editor = null;
		}

		public interface ISearchResultProvider : IJavaObject
		{
			ObjectAdapter ResultsAdapter { get; }

			bool OnQueryTextChange(string newQuery);

			bool OnQueryTextSubmit(string query);
		}
	}

	/// <summary>A guided step: guidance texts on one side, the actions as buttons ("guidedactions_item") on the other.</summary>
	public class GuidedStepSupportFragment : Android.Support.V4.App.Fragment
	{
		private IList<GuidedAction> m_actions = new List<GuidedAction>();
		private LinearLayout m_actionsView;

		public virtual IList<GuidedAction> Actions
		{
			get => m_actions;
			set
			{
				m_actions = value ?? new List<GuidedAction>();
				ShowActions();
			}
		}

		public virtual GuidanceStylist GuidanceStylist { get; } = new GuidanceStylist();

		/// <summary>Shows the step in the activity's content, on the back stack.</summary>
		public static int Add(Android.Support.V4.App.FragmentManager fragmentManager, GuidedStepSupportFragment fragment) => fragmentManager.BeginTransaction().AddToBackStack("GuidedStepDefault").Replace(Android.Resource.Id.Content, fragment, "leanBackGuidedStepSupportFragment").Commit();

		public virtual GuidanceStylist.Guidance OnCreateGuidance(Bundle savedInstanceState) => new GuidanceStylist.Guidance("", "", "", null);

		public virtual void OnCreateActions(IList<GuidedAction> actions, Bundle savedInstanceState)
		{
		}

		public virtual void OnGuidedActionClicked(GuidedAction action)
		{
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			var actions = new List<GuidedAction>();
			OnCreateActions(actions, savedInstanceState);
			Actions = actions;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var context = inflater.Context;
			var guidance = OnCreateGuidance(savedInstanceState);
			var root = new LinearLayout(context) { Orientation = Orientation.Horizontal, Id = DeviceHost.SyntheticId("guidedstep_root") };
			var texts = new LinearLayout(context) { Orientation = Orientation.Vertical };
			GuidanceStylist.TitleView = new TextView(context) { Id = DeviceHost.SyntheticId("guidance_title"), Text = guidance?.Title };
			GuidanceStylist.DescriptionView = new TextView(context) { Id = DeviceHost.SyntheticId("guidance_description"), Text = guidance?.Description };
			GuidanceStylist.BreadcrumbView = new TextView(context) { Id = DeviceHost.SyntheticId("guidance_breadcrumb"), Text = guidance?.Breadcrumb };
			texts.AddView(GuidanceStylist.BreadcrumbView);
			texts.AddView(GuidanceStylist.TitleView);
			texts.AddView(GuidanceStylist.DescriptionView);
			root.AddView(texts);
			m_actionsView = new LinearLayout(context) { Orientation = Orientation.Vertical, Id = DeviceHost.SyntheticId("guidedactions_list") };
			root.AddView(m_actionsView);
			ShowActions();
			return root;
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();
			m_actionsView = null;
		}

		private void ShowActions()
		{
			if (m_actionsView == null)
				return;
			m_actionsView.RemoveAllViews();
			foreach (var action in m_actions.ToList())
			{
				var button = new Button(m_actionsView.Context) { Id = DeviceHost.SyntheticId("guidedactions_item"), Text = action.Title + (action.HasNext ? " >" : "") };
				button.Click += (sender, e) => OnGuidedActionClicked(action);
				m_actionsView.AddView(button);
			}
		}
	}

	/// <summary>Playback controls: the rows adapter (a PlaybackControlsRow) shown as progress and action buttons.</summary>
	public class PlaybackSupportFragment : Android.Support.V4.App.Fragment
	{
		private ObjectAdapter m_adapter;
		private RowsView m_rows;

		public virtual ObjectAdapter Adapter
		{
			get => m_adapter;
			set
			{
				m_adapter = value;
				if (m_rows != null)
					m_rows.Rows = value;
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Item clicks are dropped by the empty callback here, unlike Leanback, whose playback
			// fragment passes them to a listener set with SetOnItemViewClickedListener.
			m_rows = new RowsView(inflater.Context, (holder, item, rowHolder, row) => { }) { Id = DeviceHost.SyntheticId("playback_controls"), Rows = m_adapter };
			return m_rows;
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();
			m_rows.Rows = null; // the rows let go of their adapters and item views
			m_rows = null;
		}
	}
}
