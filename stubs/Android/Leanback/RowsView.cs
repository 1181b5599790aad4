// Stand-in for the row views of Leanback (stubs/Android): shows an adapter of rows as header and item views made by the presenters, so they can be printed and selected; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Support.V17.Leanback.Widget
{
	/// <summary>
	/// The rows of a browse, search, details or playback screen: for each row its header text, then one view per item
	/// (made and bound by the item's presenter), or the row's actions as buttons. It is rebuilt when an adapter changes (an item still shown keeps its view).
	/// Clicking an item calls the screen's item-clicked callback (DeviceHost.Select picks one by row and item).
	/// </summary>
	internal sealed class RowsView : LinearLayout
	{
		private static readonly ConditionalWeakTable<View, System.Action> s_itemClicks = new ConditionalWeakTable<View, System.Action>();
		private readonly Action<Presenter.ViewHolder, Java.Lang.Object, RowPresenter.ViewHolder, Row> m_itemClicked;
		private readonly List<(Presenter Presenter, Java.Lang.Object Item, Presenter.ViewHolder Holder)> m_bound = new List<(Presenter, Java.Lang.Object, Presenter.ViewHolder)>();
		private List<(Presenter Presenter, Java.Lang.Object Item, Presenter.ViewHolder Holder)> m_previous = new List<(Presenter, Java.Lang.Object, Presenter.ViewHolder)>();
		private readonly List<ObjectAdapter> m_watched = new List<ObjectAdapter>();
		private ObjectAdapter m_rows;
		private bool m_rebuildPending;

		public RowsView(Context context, Action<Presenter.ViewHolder, Java.Lang.Object, RowPresenter.ViewHolder, Row> itemClicked)
			: base(context)
		{
			Orientation = Orientation.Vertical;
			m_itemClicked = itemClicked;
		}

		public ObjectAdapter Rows
		{
			get => m_rows;
			set
			{
				m_rows = value;
				Rebuild();
			}
		}

		private void ScheduleRebuild()
		{
			if (m_rebuildPending)
				return;
			m_rebuildPending = true;
			MainLoop.Instance.Post(() =>
			{
				m_rebuildPending = false;
				Rebuild();
			});
		}

		private void Watch(ObjectAdapter adapter)
		{
			if (adapter == null || m_watched.Contains(adapter))
				return;
			adapter.Changed += ScheduleRebuild;
			m_watched.Add(adapter);
		}

		private void Rebuild()
		{
			foreach (var adapter in m_watched)
				adapter.Changed -= ScheduleRebuild;
			m_watched.Clear();
			m_previous = m_bound.ToList();
			m_bound.Clear();
			RemoveAllViews();
			BuildRows();
			// Views of items no longer shown are let go; the others were kept as they were.
			foreach (var (presenter, _, holder) in m_previous)
			{
				presenter.OnViewDetachedFromWindow(holder);
				presenter.OnUnbindViewHolder(holder);
			}
			m_previous.Clear();
		}

		private void BuildRows()
		{
			if (m_rows == null)
				return;

			Watch(m_rows);
			for (var index = 0; index < m_rows.Size(); index++)
			{
				var row = m_rows.Get(index);
				var rowView = new LinearLayout(Context) { Orientation = Orientation.Vertical, Id = DeviceHost.SyntheticId("row") };
				AddView(rowView);
				var header = (row as Row)?.HeaderItem?.Name;
				if (!string.IsNullOrEmpty(header))
					rowView.AddView(new TextView(Context) { Id = DeviceHost.SyntheticId("row_header"), Text = header });
				var rowPresenter = m_rows.GetPresenter(row);
				var rowHolder = new RowPresenter.ViewHolder(rowView);
				var items = new LinearLayout(Context) { Orientation = Orientation.Horizontal };
				rowView.AddView(items);
				switch (row)
				{
					case ListRow listRow:
						Watch(listRow.Adapter);
						for (var position = 0; listRow.Adapter != null && position < listRow.Adapter.Size(); position++)
						{
							var item = listRow.Adapter.Get(position);
							var view = Present(listRow.Adapter.GetPresenter(item), item, items);
							if (view != null)
								s_itemClicks.AddOrUpdate(view, (System.Action)(() => m_itemClicked(Holder(view), item, rowHolder, listRow)));
						}
						break;
					case DetailsOverviewRow details:
						var detailsPresenter = rowPresenter as FullWidthDetailsOverviewRowPresenter;
						if (detailsPresenter?.DetailsPresenter != null)
							Present(detailsPresenter.DetailsPresenter, details.Item, items);
						AddActions(details.ActionsAdapter, rowView, x => detailsPresenter?.OnActionClicked(x));
						break;
					case PlaybackControlsRow playback:
						var playbackPresenter = rowPresenter as PlaybackControlsRowPresenter;
						items.AddView(new LiveTextView(Context, () => $"{playback.CurrentTime / 1000}s/{playback.TotalTime / 1000}s") { Id = DeviceHost.SyntheticId("playback_progress") });
						AddActions(playback.PrimaryActionsAdapter, rowView, x => playbackPresenter?.OnActionClicked(x));
						break;
					default:
						if (row != null && rowPresenter != null && !(rowPresenter is RowPresenter))
							Present(rowPresenter, row, items);
						break;
				}
			}
		}

		private Presenter.ViewHolder Holder(View view) => m_bound.FirstOrDefault(x => x.Holder.View == view).Holder;

		private View Present(Presenter presenter, Java.Lang.Object item, ViewGroup parent)
		{
			if (presenter == null)
				return null;
			// The same item under the same presenter keeps its view, bound and attached, as in a recycler view.
			var kept = m_previous.FindIndex(x => x.Presenter == presenter && x.Item == item);
			if (kept >= 0)
			{
				var holderKept = m_previous[kept].Holder;
				m_previous.RemoveAt(kept);
				m_bound.Add((presenter, item, holderKept));
				holderKept.View.Parent?.RemoveView(holderKept.View);
				parent.AddView(holderKept.View);
				return holderKept.View;
			}
			var holder = presenter.OnCreateViewHolder(parent);
			presenter.OnBindViewHolder(holder, item);
			m_bound.Add((presenter, item, holder));
			if (holder.View.Parent == null)
				parent.AddView(holder.View);
			presenter.OnViewAttachedToWindow(holder);
			return holder.View;
		}

		private void AddActions(ObjectAdapter actions, ViewGroup rowView, Action<Action> clicked)
		{
			if (actions == null)
				return;
			Watch(actions);
			var bar = new LinearLayout(Context) { Orientation = Orientation.Horizontal };
			rowView.AddView(bar);
			for (var position = 0; position < actions.Size(); position++)
			{
				if (!(actions.Get(position) is Action action))
					continue;
				var button = new Button(Context) { Id = DeviceHost.SyntheticId("action"), Text = action.Caption };
				button.Click += (sender, e) => clicked(action);
				bar.AddView(button);
			}
		}

		/// <summary>The host clicked a view: true if it is a Leanback item (its screen's item-clicked callback ran).</summary>
		internal static bool ClickItem(View view)
		{
			if (!s_itemClicks.TryGetValue(view, out var click))
				return false;
			click();
			return true;
		}

		/// <summary>Clicks item ITEM of row ROW (0-based numbers, or header/item text) of the first rows view on screen.</summary>
		internal static bool Select(Android.App.Activity activity, string row, string item)
		{
			var rows = activity == null ? null : Find(activity.Window.DecorView);
			if (rows == null)
				return false;
			var rowViews = rows.Children.OfType<LinearLayout>().ToList();
			var rowView = int.TryParse(row, out var rowIndex) ? rowViews.ElementAtOrDefault(rowIndex) : rowViews.FirstOrDefault(x => Texts(x).Take(1).Any(t => string.Equals(t, row, StringComparison.OrdinalIgnoreCase)));
			var itemViews = (rowView?.Children.OfType<LinearLayout>().FirstOrDefault()?.Children ?? new List<View>()).Where(x => s_itemClicks.TryGetValue(x, out _)).ToList();
			var itemView = int.TryParse(item, out var itemIndex) ? itemViews.ElementAtOrDefault(itemIndex) : itemViews.FirstOrDefault(x => Texts(x).Any(t => string.Equals(t, item, StringComparison.OrdinalIgnoreCase)));
			if (itemView == null)
				return false;
			DeviceHost.SetFocus(itemView);
			return ClickItem(itemView);
		}

		private static RowsView Find(View view)
		{
			if (view.Visibility != ViewStates.Visible)
				return null;
			if (view is RowsView rows)
				return rows;
			return (view as ViewGroup)?.Children.Select(Find).FirstOrDefault(x => x != null);
		}

		private static IEnumerable<string> Texts(View view)
		{
			if (view is TextView text)
				yield return text.Text;
			if (view is ImageCardView card && card.TitleText != null)
				yield return card.TitleText;
			if (view is ViewGroup group)
			{
				foreach (var child in group.Children.SelectMany(Texts))
					yield return child;
			}
		}

		/// <summary>A text view whose text is read when the screen is printed.</summary>
		private sealed class LiveTextView : TextView
		{
			private readonly Func<string> m_text;

			public LiveTextView(Context context, Func<string> text)
				: base(context)
			{
				m_text = text;
			}

			internal override void Describe(List<string> parts)
			{
				parts.Add(m_text());
				base.Describe(parts);
			}
		}
	}
}
