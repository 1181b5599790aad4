// Stand-in for the adapters and list views of Android.Widget (stubs/Android): a list asks its adapter for a view of each item so they can be printed and clicked; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Database
{
	public abstract class DataSetObserver : Java.Lang.Object
	{
		public virtual void OnChanged()
		{
		}

		public virtual void OnInvalidated()
		{
		}
	}
}

namespace Android.Widget
{
	public interface IAdapter : IJavaObject
	{
		int Count { get; }

		bool HasStableIds { get; }

		bool IsEmpty { get; }

		int ViewTypeCount { get; }

		Java.Lang.Object GetItem(int position);

		long GetItemId(int position);

		int GetItemViewType(int position);

		View GetView(int position, View convertView, ViewGroup parent);

		void RegisterDataSetObserver(DataSetObserver observer);

		void UnregisterDataSetObserver(DataSetObserver observer);
	}

	public interface IListAdapter : IAdapter
	{
		bool AreAllItemsEnabled();

		bool IsEnabled(int position);
	}

	public interface ISpinnerAdapter : IAdapter
	{
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		private readonly List<DataSetObserver> m_observers = new List<DataSetObserver>();

		public BaseAdapter()
		{
		}

		public abstract int Count { get; }

		public virtual bool HasStableIds => false;

		public virtual bool IsEmpty => Count == 0;

		public virtual int ViewTypeCount => 1;

		public abstract Java.Lang.Object GetItem(int position);

		public abstract long GetItemId(int position);

		public virtual int GetItemViewType(int position) => 0;

		public abstract View GetView(int position, View convertView, ViewGroup parent);

		public virtual bool AreAllItemsEnabled() => true;

		public virtual bool IsEnabled(int position) => true;

		public virtual void RegisterDataSetObserver(DataSetObserver observer) => m_observers.Add(observer);

		public virtual void UnregisterDataSetObserver(DataSetObserver observer) => m_observers.Remove(observer);

		public virtual void NotifyDataSetChanged()
		{
			foreach (var observer in m_observers.ToList())
				observer.OnChanged();
		}

		public virtual void NotifyDataSetInvalidated()
		{
			foreach (var observer in m_observers.ToList())
				observer.OnInvalidated();
		}
	}

	/// <summary>Items shown as text: each view is the given layout (its TextView gets the item's text).</summary>
	public class ArrayAdapter : BaseAdapter
	{
		private readonly Context m_context;
		private readonly int m_resource;

		public ArrayAdapter(Context context, int textViewResourceId)
		{
			m_context = context;
			m_resource = textViewResourceId;
		}

		internal List<object> Items { get; } = new List<object>();

		public override int Count => Items.Count;

		public override Java.Lang.Object GetItem(int position) => Items[position] as Java.Lang.Object ?? new Java.Lang.Object(Items[position]);

		public override long GetItemId(int position) => position;

		public virtual void Clear()
		{
			Items.Clear();
			NotifyDataSetChanged();
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = convertView;
			if (view == null)
			{
				var name = Content.Res.ResourceIndex.GetName("layout", m_resource);
				// A layout id with no layout resource gives a plain TextView here; Android throws
				// when inflating an unknown layout.
				view = name != null && Content.Res.ResourceIndex.OpenXml("layout", name) != null ? LayoutInflater.From(m_context).Inflate(m_resource, parent, false) : new TextView(m_context);
			}
			// The first TextView found anywhere in the inflated view gets the text; Android's
			// ArrayAdapter given only a layout id throws when that layout is not itself a
			// TextView.
			var textView = view as TextView ?? FindTextView(view);
			if (textView != null)
				textView.Text = Items[position]?.ToString();
			return view;
		}

		private static TextView FindTextView(View view)
		{
			if (view is TextView textView)
				return textView;
			return view is ViewGroup group ? group.Children.Select(FindTextView).FirstOrDefault(x => x != null) : null;
		}
	}

	public class ArrayAdapter<T> : ArrayAdapter
	{
		public ArrayAdapter(Context context, int textViewResourceId)
			: base(context, textViewResourceId)
		{
		}

		public void Add(T @object)
		{
			Items.Add(@object);
			NotifyDataSetChanged();
		}

		public new T GetItem(int position) => (T)Items[position];
	}

	/// <summary>A view showing an adapter's items: it keeps one child view per item (after any header views).</summary>
	public abstract class AdapterView : ViewGroup
	{
		private IAdapter m_adapter;
		private readonly Observer m_observer;
		private readonly List<View> m_headers = new List<View>();

		protected AdapterView(Context context)
			: base(context)
		{
			m_observer = new Observer(this);
		}

		protected AdapterView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			m_observer = new Observer(this);
		}

		public event EventHandler<ItemClickEventArgs> ItemClick;

		internal IAdapter RawAdapter
		{
			get => m_adapter;
			set
			{
				m_adapter?.UnregisterDataSetObserver(m_observer);
				m_adapter = value;
				m_adapter?.RegisterDataSetObserver(m_observer);
				Rebuild();
			}
		}

		public int Count => m_headers.Count + (m_adapter?.Count ?? 0);

		internal int HeaderCount => m_headers.Count;

		internal void AddHeader(View view)
		{
			m_headers.Add(view);
			Rebuild();
		}

		/// <summary>Asks the adapter again for a view of each item.</summary>
		internal void Rebuild()
		{
			foreach (var child in Children.ToList())
				base.RemoveView(child);
			foreach (var header in m_headers)
				base.AddView(header, -1);
			// Every item gets a new view on each rebuild, with no recycling; Android's ListView
			// creates views only for visible rows and passes old ones back as convertView.
			for (var position = 0; m_adapter != null && position < m_adapter.Count; position++)
			{
				var view = m_adapter.GetView(position, null, this);
				if (view != null)
					base.AddView(view, -1);
			}
		}

		public virtual bool PerformItemClick(View view, int position, long id)
		{
			ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
			return ItemClick != null;
		}

		/// <summary>The host clicked the item shown by this child view.</summary>
		internal bool ClickItem(View child)
		{
			var position = IndexOfChild(child);
			var adapterPosition = position - m_headers.Count;
			if (adapterPosition >= 0 && m_adapter is IListAdapter list && !list.IsEnabled(adapterPosition))
				return false;
			return PerformItemClick(child, position, adapterPosition >= 0 ? m_adapter.GetItemId(adapterPosition) : -1);
		}

		internal override void Describe(List<string> parts)
		{
			parts.Add((m_adapter?.Count ?? 0) + " items");
			base.Describe(parts);
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; }

			public View View { get; }

			public int Position { get; }

			public long Id { get; }
		}

		private sealed class Observer : DataSetObserver
		{
			private readonly AdapterView m_owner;

			public Observer(AdapterView owner)
			{
				m_owner = owner;
			}

			public override void OnChanged() => m_owner.Rebuild();

			public override void OnInvalidated() => m_owner.Rebuild();
		}
	}

	public abstract class AbsListView : AdapterView
	{
		protected AbsListView(Context context)
			: base(context)
		{
		}

		protected AbsListView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}
	}

	public class ListView : AbsListView
	{
		public ListView(Context context)
			: base(context)
		{
		}

		public ListView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public virtual IListAdapter Adapter
		{
			// Returns the adapter as it was set, even when headers exist; Android's ListView then
			// returns a wrapping adapter whose count includes the headers.
			get => (IListAdapter)RawAdapter;
			set => RawAdapter = value;
		}

		public virtual void AddHeaderView(View v) => AddHeader(v);
	}
}
