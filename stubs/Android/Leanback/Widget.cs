// Stand-in for Android.Support.V17.Leanback.Widget (stubs/Android): adapters, rows, presenters and actions of the TV screens, kept as plain objects; not the real library.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V17.Leanback.Widget
{
	public abstract class Presenter : Java.Lang.Object
	{
		protected Presenter()
		{
		}

		public abstract ViewHolder OnCreateViewHolder(ViewGroup parent);

		public abstract void OnBindViewHolder(ViewHolder viewHolder, Java.Lang.Object item);

		public abstract void OnUnbindViewHolder(ViewHolder viewHolder);

		public virtual void OnViewAttachedToWindow(ViewHolder holder)
		{
		}

		public virtual void OnViewDetachedFromWindow(ViewHolder holder)
		{
		}

		public class ViewHolder : Java.Lang.Object
		{
			public ViewHolder(View view)
			{
				View = view;
			}

			public View View { get; }
		}
	}

	public abstract class PresenterSelector : Java.Lang.Object
	{
		public abstract Presenter GetPresenter(Java.Lang.Object item);
	}

	public sealed class SinglePresenterSelector : PresenterSelector
	{
		private readonly Presenter m_presenter;

		public SinglePresenterSelector(Presenter presenter)
		{
			m_presenter = presenter;
		}

		public override Presenter GetPresenter(Java.Lang.Object item) => m_presenter;
	}

	/// <summary>The presenter of an item is the one added for its class (or a base class).</summary>
	public sealed class ClassPresenterSelector : PresenterSelector
	{
		private readonly List<(Type Type, Presenter Presenter)> m_presenters = new List<(Type, Presenter)>();

		public ClassPresenterSelector()
		{
		}

		public ClassPresenterSelector AddClassPresenter(Java.Lang.Class cls, Presenter presenter)
		{
			m_presenters.Add((cls.Type, presenter));
			return this;
		}

		/// <summary>
		/// An exact class match is tried first. Failing that, this stub takes the first added class
		/// the item is an instance of, in the order they were added. Leanback instead walks up from
		/// the item's own class to the nearest superclass that has a presenter.
		/// </summary>
		public override Presenter GetPresenter(Java.Lang.Object item) => m_presenters.FirstOrDefault(x => x.Type == item?.GetType()).Presenter ?? m_presenters.FirstOrDefault(x => x.Type.IsInstanceOfType(item)).Presenter;
	}

	/// <summary>Presents playback control buttons (shown as buttons by the stand-in's rows).</summary>
	public class ControlButtonPresenterSelector : PresenterSelector
	{
		public ControlButtonPresenterSelector()
		{
		}

		/// <summary>
		/// Always gives null in this stub, so no control button presenter is ever found, unlike
		/// Leanback, which returns a presenter for the control buttons.
		/// </summary>
		public override Presenter GetPresenter(Java.Lang.Object item) => null;
	}

	/// <summary>Items of a Leanback list: size, item by position, and change notices to the views showing them.</summary>
	public abstract class ObjectAdapter : Java.Lang.Object
	{
		protected ObjectAdapter()
		{
		}

		protected ObjectAdapter(PresenterSelector presenterSelector)
		{
			PresenterSelector = presenterSelector;
		}

		protected ObjectAdapter(Presenter presenter)
			: this(new SinglePresenterSelector(presenter))
		{
		}

		internal event System.Action Changed;

		public PresenterSelector PresenterSelector { get; set; }

		public abstract Java.Lang.Object Get(int position);

		public abstract int Size();

		public Presenter GetPresenter(Java.Lang.Object item) => PresenterSelector?.GetPresenter(item);

		protected void NotifyChanged() => Changed?.Invoke();

		/// <summary>
		/// This stub ignores the position and count, so every range notice raises the same Changed
		/// event as a full change. Leanback instead passes the exact range to its data observers.
		/// </summary>
		protected void NotifyItemRangeChanged(int positionStart, int itemCount) => Changed?.Invoke();

		protected void NotifyItemRangeInserted(int positionStart, int itemCount) => Changed?.Invoke();

		protected void NotifyItemRangeRemoved(int positionStart, int itemCount) => Changed?.Invoke();
	}

	public class ArrayObjectAdapter : ObjectAdapter
	{
		private readonly List<Java.Lang.Object> m_items = new List<Java.Lang.Object>();

		public ArrayObjectAdapter()
		{
		}

		public ArrayObjectAdapter(PresenterSelector presenterSelector)
			: base(presenterSelector)
		{
		}

		public ArrayObjectAdapter(Presenter presenter)
			: base(presenter)
		{
		}

		public override Java.Lang.Object Get(int position) => m_items[position];

		public override int Size() => m_items.Count;

		public virtual void Add(Java.Lang.Object item)
		{
			m_items.Add(item);
			NotifyItemRangeInserted(m_items.Count - 1, 1);
		}

		public virtual void Add(int index, Java.Lang.Object item)
		{
			m_items.Insert(index, item);
			NotifyItemRangeInserted(index, 1);
		}

		public virtual void AddAll(int index, ICollection items)
		{
			m_items.InsertRange(index, items.Cast<Java.Lang.Object>());
			NotifyItemRangeInserted(index, items.Count);
		}

		public virtual bool Remove(Java.Lang.Object item)
		{
			var removed = m_items.Remove(item);
			if (removed)
				NotifyChanged();
			return removed;
		}

		public virtual void Replace(int position, Java.Lang.Object item)
		{
			m_items[position] = item;
			NotifyItemRangeChanged(position, 1);
		}

		public virtual void Clear()
		{
			m_items.Clear();
			NotifyChanged();
		}

		public virtual int IndexOf(Java.Lang.Object item) => m_items.IndexOf(item);

		public virtual void NotifyArrayItemRangeChanged(int positionStart, int itemCount) => NotifyItemRangeChanged(positionStart, itemCount);
	}

	/// <summary>Items kept by key; positions follow the keys' order.</summary>
	public class SparseArrayObjectAdapter : ObjectAdapter
	{
		private readonly SortedDictionary<int, Java.Lang.Object> m_items = new SortedDictionary<int, Java.Lang.Object>();

		public SparseArrayObjectAdapter()
		{
		}

		public SparseArrayObjectAdapter(Presenter presenter)
			: base(presenter)
		{
		}

		public override Java.Lang.Object Get(int position) => m_items.Values.ElementAt(position);

		public override int Size() => m_items.Count;

		public virtual void Set(int key, Java.Lang.Object item)
		{
			m_items[key] = item;
			NotifyChanged();
		}

		public virtual void Clear()
		{
			m_items.Clear();
			NotifyChanged();
		}

		public virtual int IndexOf(Java.Lang.Object item) => m_items.Values.ToList().IndexOf(item);

		public virtual void NotifyArrayItemRangeChanged(int positionStart, int itemCount) => NotifyItemRangeChanged(positionStart, itemCount);
	}

	public class HeaderItem : Java.Lang.Object
	{
		public HeaderItem(long id, string name)
		{
			Id = id;
			Name = name;
		}

		public HeaderItem(string name)
			: this(-1, name)
		{
		}

		public long Id { get; }

		public string Name { get; }
	}

	public class Row : Java.Lang.Object
	{
		public Row()
		{
		}

		public Row(long id, HeaderItem headerItem)
		{
			Id = id;
			HeaderItem = headerItem;
		}

		public virtual HeaderItem HeaderItem { get; set; }

		public virtual long Id { get; set; } = -1;
	}

	public class ListRow : Row
	{
		public ListRow(long id, HeaderItem header, ObjectAdapter adapter)
			: base(id, header)
		{
			Adapter = adapter;
		}

		public ListRow(HeaderItem header, ObjectAdapter adapter)
			: this(header?.Id ?? -1, header, adapter)
		{
		}

		public ObjectAdapter Adapter { get; }
	}

	public class DetailsOverviewRow : Row
	{
		public DetailsOverviewRow(Java.Lang.Object item)
		{
			Item = item;
		}

		public Java.Lang.Object Item { get; set; }

		public ObjectAdapter ActionsAdapter { get; set; } = new ArrayObjectAdapter();

		public bool ImageScaleUpAllowed { get; set; }

		public Drawable ImageDrawable { get; private set; }

		public void SetImageBitmap(Context context, Bitmap bm) => ImageDrawable = bm == null ? null : new BitmapDrawable(bm);
	}

	public class Action : Java.Lang.Object
	{
		public Action(long id)
		{
			Id = id;
		}

		public Action(long id, string label1)
			: this(id)
		{
			Label1 = label1;
		}

		public Action(long id, string label1, string label2)
			: this(id, label1)
		{
			Label2 = label2;
		}

		public virtual Drawable Icon { get; set; }

		public virtual long Id { get; set; }

		public virtual string Label1 { get; set; }

		public virtual string Label2 { get; set; }

		/// <summary>The caption the stand-in's button shows.</summary>
		internal virtual string Caption => Label1 ?? Label2 ?? GetType().Name;
	}

	public class ActionClickedEventArgs : EventArgs
	{
		public ActionClickedEventArgs(Action action)
		{
			Action = action;
		}

		public Action Action { get; }
	}

	public class BaseOnItemViewClickedEventArgs : EventArgs
	{
		public BaseOnItemViewClickedEventArgs(Presenter.ViewHolder itemViewHolder, Java.Lang.Object item, RowPresenter.ViewHolder rowViewHolder, Row row)
		{
			ItemViewHolder = itemViewHolder;
			Item = item;
			RowViewHolder = rowViewHolder;
			Row = row;
		}

		public Presenter.ViewHolder ItemViewHolder { get; }

		public Java.Lang.Object Item { get; }

		public RowPresenter.ViewHolder RowViewHolder { get; }

		public Row Row { get; }
	}

	public interface IOnItemViewClickedListener : IJavaObject
	{
		void OnItemClicked(Presenter.ViewHolder itemViewHolder, Java.Lang.Object item, RowPresenter.ViewHolder rowViewHolder, Row row);
	}

	public interface ISpeechRecognitionCallback : IJavaObject
	{
		void RecognizeSpeech();
	}

	/// <summary>Presents a row; the stand-in's rows view lays out headers and items itself.</summary>
	public abstract class RowPresenter : Presenter
	{
		public override Presenter.ViewHolder OnCreateViewHolder(ViewGroup parent) => new ViewHolder(new LinearLayout(parent.Context));

		public override void OnBindViewHolder(Presenter.ViewHolder viewHolder, Java.Lang.Object item)
		{
		}

		public override void OnUnbindViewHolder(Presenter.ViewHolder viewHolder)
		{
		}

		public new class ViewHolder : Presenter.ViewHolder
		{
			public ViewHolder(View view)
				: base(view)
			{
			}
		}
	}

	public class ListRowPresenter : RowPresenter
	{
		public ListRowPresenter()
		{
		}
	}

	/// <summary>Presents a details row: the details presenter shows the item; actions are buttons that raise ActionClicked.</summary>
	public class FullWidthDetailsOverviewRowPresenter : RowPresenter
	{
		public FullWidthDetailsOverviewRowPresenter(Presenter detailsPresenter)
		{
			DetailsPresenter = detailsPresenter;
		}

		internal Presenter DetailsPresenter { get; }

		public event EventHandler<ActionClickedEventArgs> ActionClicked;

		/// <summary>
		/// The colour is only stored in this stub and nothing is painted with it, unlike Leanback,
		/// where it sets the background of the details row.
		/// </summary>
		public int BackgroundColor { get; set; }

		internal void OnActionClicked(Action action) => ActionClicked?.Invoke(this, new ActionClickedEventArgs(action));
	}

	public class PlaybackControlsRowPresenter : RowPresenter
	{
		public PlaybackControlsRowPresenter()
		{
		}

		public event EventHandler<ActionClickedEventArgs> ActionClicked;

		/// <summary>
		/// The background colour is only stored in this stub, unlike Leanback, which applies it to
		/// the controls row.
		/// </summary>
		public int BackgroundColor { get; set; }

		public int ProgressColor { get; set; }

		internal void OnActionClicked(Action action) => ActionClicked?.Invoke(this, new ActionClickedEventArgs(action));
	}

	public class PlaybackControlsRow : Row
	{
		public PlaybackControlsRow()
		{
		}

		public int CurrentTime { get; set; }

		public int TotalTime { get; set; }

		public ObjectAdapter PrimaryActionsAdapter { get; set; }

		/// <summary>An action with several states (Index), each with its own icon.</summary>
		public abstract class MultiAction : Action
		{
			private readonly string[] m_captions;

			protected MultiAction(long id, params string[] captions)
				: base(id)
			{
				m_captions = captions;
			}

			public virtual int Index { get; set; }

			/// <summary>
			/// Gives a drawable that carries only the state's caption, and an index past the end is
			/// clamped to the last caption. Leanback instead returns the drawable set for that
			/// state.
			/// </summary>
			public virtual Drawable GetDrawable(int index) => new CaptionDrawable(m_captions[Math.Min(index, m_captions.Length - 1)]);

			internal override string Caption => Label1 ?? m_captions[Math.Min(Index, m_captions.Length - 1)];

			private sealed class CaptionDrawable : Drawable
			{
				private readonly string m_caption;

				public CaptionDrawable(string caption)
				{
					m_caption = caption;
				}

				public override string ToString() => m_caption;
			}
		}

		public class PlayPauseAction : MultiAction
		{
			public const int Play = 0;
			public const int Pause = 1;

			public PlayPauseAction(Context context)
				: base(100, "Play", "Pause")
			{
			}
		}

		public class FastForwardAction : MultiAction
		{
			public FastForwardAction(Context context)
				: base(101, "Fast forward")
			{
			}
		}

		public class RewindAction : MultiAction
		{
			public RewindAction(Context context)
				: base(102, "Rewind")
			{
			}
		}

		public class SkipNextAction : Action
		{
			public SkipNextAction(Context context)
				: base(103, "Skip next")
			{
			}
		}

		public class MoreActions : Action
		{
			public MoreActions(Context context)
				: base(104, "More")
			{
			}
		}
	}

	public class GuidedAction : Action
	{
		internal GuidedAction(long id, string title, string description, bool hasNext)
			: base(id, title, description)
		{
			HasNext = hasNext;
		}

		public bool HasNext { get; }

		public string Title => Label1;

		public abstract class BuilderBase : Java.Lang.Object
		{
			internal long m_id;
			internal string m_title;
			internal string m_description;
			internal bool m_hasNext;

			public BuilderBase Id(long id)
			{
				m_id = id;
				return this;
			}

			public BuilderBase Title(string title)
			{
				m_title = title;
				return this;
			}

			public BuilderBase Description(string description)
			{
				m_description = description;
				return this;
			}

			public BuilderBase HasNext(bool hasNext)
			{
				m_hasNext = hasNext;
				return this;
			}
		}

		public class Builder : BuilderBase
		{
			public Builder()
			{
			}

			public GuidedAction Build() => new GuidedAction(m_id, m_title, m_description, m_hasNext);
		}
	}

	/// <summary>The guidance side of a guided step: title, description and breadcrumb views.</summary>
	public class GuidanceStylist : Java.Lang.Object
	{
		public virtual TextView TitleView { get; internal set; }

		public virtual TextView DescriptionView { get; internal set; }

		public virtual TextView BreadcrumbView { get; internal set; }

		public class Guidance : Java.Lang.Object
		{
			public Guidance(string title, string description, string breadcrumb, Drawable icon)
			{
				Title = title;
				Description = description;
				Breadcrumb = breadcrumb;
				IconDrawable = icon;
			}

			public string Title { get; }

			public string Description { get; }

			public string Breadcrumb { get; }

			public Drawable IconDrawable { get; }
		}
	}

	public class BaseCardView : FrameLayout
	{
		public BaseCardView(Context context)
			: base(context)
		{
			Focusable = true;
		}

		public BaseCardView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			Focusable = true;
		}
	}

	public class ImageCardView : BaseCardView
	{
		public ImageCardView(Context context)
			: base(context)
		{
		}

		public ImageCardView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public Drawable MainImage { get; set; }

		public string TitleText { get; set; }

		public string ContentText { get; set; }

		/// <summary>
		/// The body is empty in this stub, so the sizes are ignored, unlike Leanback, which applies
		/// them to the layout of the card's main image view.
		/// </summary>
		public void SetMainImageDimensions(int width, int height)
		{
		}

		internal override void Describe(List<string> parts)
		{
			if (TitleText != null)
				parts.Add("\"" + TitleText + "\"");
			if (ContentText != null)
				parts.Add("\"" + ContentText + "\"");
			base.Describe(parts);
		}
	}
}
