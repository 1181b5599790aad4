// Stand-in for Android.Support.V7.Widget.RecyclerView (stubs/Android): asks its adapter for a bound view holder per item and keeps their views as children; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V7.Widget
{
	public class RecyclerView : ViewGroup
	{
		private Adapter m_adapter;
		private LayoutManager m_layout;
		private readonly List<ItemDecoration> m_decorations = new List<ItemDecoration>();
		private readonly List<ViewHolder> m_holders = new List<ViewHolder>();

		public RecyclerView(Context context)
			: base(context)
		{
		}

		public RecyclerView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public virtual Adapter GetAdapter() => m_adapter;

		public virtual void SetAdapter(Adapter adapter)
		{
			if (m_adapter != null)
				m_adapter.Views.Remove(this);
			m_adapter = adapter;
			if (adapter != null)
			{
				adapter.Views.Add(this);
				adapter.OnAttachedToRecyclerView(this);
			}
			Rebuild();
		}

		public virtual LayoutManager GetLayoutManager() => m_layout;

		/// <summary>
		/// The layout manager is only stored and returned; nothing here uses it to place children.
		/// </summary>
		public virtual void SetLayoutManager(LayoutManager layout) => m_layout = layout;

		public virtual void AddItemDecoration(ItemDecoration decor) => m_decorations.Add(decor);

		public virtual ViewHolder FindViewHolderForAdapterPosition(int position) => m_holders.FirstOrDefault(x => x.AdapterPosition == position);

		public virtual int GetChildAdapterPosition(View child) => m_holders.FirstOrDefault(x => x.ItemView == child)?.AdapterPosition ?? -1;

		/// <summary>Creates and binds a view holder for every item of the adapter.</summary>
		internal void Rebuild()
		{
			// Every item gets a fresh holder on each rebuild, with no reuse, so OnCreateViewHolder
			// runs once per item every time; a real RecyclerView binds only what is on screen and
			// recycles holders.
			RemoveAllViews();
			m_holders.Clear();
			for (var position = 0; m_adapter != null && position < m_adapter.ItemCount; position++)
			{
				var holder = m_adapter.OnCreateViewHolder(this, m_adapter.GetItemViewType(position));
				holder.AdapterPosition = position;
				m_adapter.OnBindViewHolder(holder, position);
				m_holders.Add(holder);
				foreach (var decoration in m_decorations)
					decoration.GetItemOffsets(new Rect(), holder.ItemView, this, new State());
				AddView(holder.ItemView);
			}
		}

		internal override void Describe(List<string> parts)
		{
			parts.Add((m_adapter?.ItemCount ?? 0) + " items");
			base.Describe(parts);
		}

		public abstract class Adapter : Java.Lang.Object
		{
			internal readonly List<RecyclerView> Views = new List<RecyclerView>();

			public Adapter()
			{
			}

			protected Adapter(IntPtr javaReference, JniHandleOwnership transfer)
				: base(javaReference, transfer)
			{
			}

			public abstract int ItemCount { get; }

			public virtual int GetItemViewType(int position) => 0;

			public virtual long GetItemId(int position) => -1;

			public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

			public abstract void OnBindViewHolder(ViewHolder holder, int position);

			public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView)
			{
			}

			public void NotifyDataSetChanged()
			{
				foreach (var view in Views.ToList())
					view.Rebuild();
			}

			/// <summary>
			/// Each narrower notification rebuilds the whole list, as NotifyDataSetChanged does.
			/// </summary>
			public void NotifyItemChanged(int position) => NotifyDataSetChanged();

			public void NotifyItemRangeChanged(int positionStart, int itemCount) => NotifyDataSetChanged();

			public void NotifyItemInserted(int position) => NotifyDataSetChanged();

			public void NotifyItemRemoved(int position) => NotifyDataSetChanged();
		}

		public abstract class ViewHolder : Java.Lang.Object
		{
			public ViewHolder(View itemView)
			{
				ItemView = itemView;
			}

			public View ItemView { get; set; }

			public int AdapterPosition { get; internal set; } = -1;

			/// <summary>
			/// Always equal to AdapterPosition here; in the real class they can differ while a
			/// layout is pending.
			/// </summary>
			public int LayoutPosition => AdapterPosition;
		}

		public abstract class LayoutManager : Java.Lang.Object
		{
		}

		public abstract class ItemDecoration : Java.Lang.Object
		{
			public ItemDecoration()
			{
			}

			public virtual void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state)
			{
			}
		}

		public class State : Java.Lang.Object
		{
		}
	}

	public class LinearLayoutManager : RecyclerView.LayoutManager
	{
		public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
		{
		}
	}

	public class GridLayoutManager : LinearLayoutManager
	{
		public GridLayoutManager(Context context, int spanCount)
			: base(context, 1, false)
		{
		}
	}
}
