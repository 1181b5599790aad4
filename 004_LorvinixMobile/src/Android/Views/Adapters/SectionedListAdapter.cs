using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using JetBrains.Annotations;

namespace Lorvinix.Mobile.Android.Views.Adapters
{
	/// <summary>
	/// Adapter that decorates another adapter with section headers
	/// </summary>
	public class SectionedListAdapter : BaseAdapter
	{
		/// <summary>
		/// Returned by GetSection and GetAbsolutePosition(object) when a position or item is not in
		/// any section, or the position is a header.
		/// </summary>
		public const int InvalidPosition = -1;

		#region Member Variables

		// The section names
		private readonly ArrayAdapter<string> m_headers;

		// The section items
		private readonly Dictionary<int, IAdapter> m_sections;

		// The type to use for the section header
		private const int c_typeSectionHeader = 0;

		#endregion Member Variables

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public SectionedListAdapter(Context context, int headerResource)
		{
			// Header strings are kept in a plain ArrayAdapter, so GetView can render header n
			// through its view for index n.
			m_headers = new ArrayAdapter<string>(context, headerResource);
			// Every walk below visits sections in this dictionary's enumeration order. Each
			// section takes Count + 1 rows: the header row first, then its items.
			m_sections = new Dictionary<int, IAdapter>();
		}

		#endregion Constructor

		#region Public Methods

		/// <summary>
		/// Add a section at the bottom of the sectioned list
		/// </summary>
		/// <param name="sectionKey">Key for the section, decoupled from index</param>
		/// <param name="sectionHeader">Header for the section</param>
		/// <param name="adapter">Adapter to deliver data for this section</param>
		public void AddSection(int sectionKey, string sectionHeader, IAdapter adapter)
		{
			// The header is appended only for a new key. A duplicate key then makes Dictionary.Add
			// throw, with no header added for it.
			if (!m_sections.ContainsKey(sectionKey))
				m_headers.Add(sectionHeader);

			m_sections.Add(sectionKey, adapter);

			NotifyDataSetChanged();
		}

		#region BaseAdapter Overrides

		/// <summary>
		/// Retrieve the item at the supplied position
		/// </summary>
		/// <param name="position">Position of item to retrieve</param>
		/// <returns>Item, or null</returns>
		public override Java.Lang.Object GetItem(int position)
		{
			// Layout example: sections of 2 and 3 items give a header at 0, items at 1-2, a header
			// at 3 and items at 4-6. Count is then 7.
			foreach (var sectionKey in m_sections.Keys)
			{
				var adapter = m_sections[sectionKey];
				int size = adapter.Count + 1;

				// check if position inside this section
				if (position == 0)
					return sectionKey;

				// Position is now relative to this section's header, so subtract 1 to get the
				// sub-adapter's index.
				if (position < size)
					return adapter.GetItem(position - 1);

				// otherwise jump into next section
				position -= size;
			}
			// Reached when the position is at or past Count.
			return null;
		}

		/// <summary>
		/// Count the items present in all sections, along with decorations.
		/// </summary>
		public override int Count => m_sections.Values.Sum(adapter => adapter.Count + 1);

		/// <summary>
		/// Return the type count for all section view types.
		/// </summary>
		public override int ViewTypeCount => m_sections.Values.Sum(adapter => adapter.ViewTypeCount) + 1;

		/// <summary>
		/// Determine the type of item at a given position.
		/// </summary>
		public override int GetItemViewType(int position)
		{
			// Type 0 is reserved for headers, so each section's view types are shifted up. If the
			// first section has 2 types, it uses 1-2 and the next section starts at 3.
			int type = 1;

			foreach (IAdapter adapter in m_sections.Values)
			{
				int size = adapter.Count + 1;

				// check if position inside this section
				if (position == 0)
					return c_typeSectionHeader;

				if (position < size)
					return type + adapter.GetItemViewType(position - 1);

				// otherwise jump into next section
				position -= size;
				// This offset must advance by the same amounts that ViewTypeCount sums, or
				// recycled views get mixed between sections.
				type += adapter.ViewTypeCount;
			}
			return -1;
		}

		/// <summary>
		/// Determine is the given position corresponds to a enabled item.
		/// </summary>
		public override bool IsEnabled(int position)
		{
			foreach (IAdapter adapter in m_sections.Values)
			{
				int size = adapter.Count + 1;

				// check if position inside this section
				if (position == 0)
					return false;

				// Only BaseAdapter exposes IsEnabled. Rows of any other IAdapter count as
				// disabled.
				var baseAdapter = adapter as BaseAdapter;

				if (position < size)
					return baseAdapter != null && baseAdapter.IsEnabled(position - 1);

				// otherwise jump into next section
				position -= size;
			}
			return false;
		}

		/// <summary>
		/// Gets item views for adapter or section headers
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// This counts sections in the same order as the headers were added, and indexes into
			// m_headers.
			int sectionId = 0;

			foreach (IAdapter adapter in m_sections.Values)
			{
				int size = adapter.Count + 1;

				// check if position inside this section
				if (position == 0)
					return m_headers.GetView(sectionId, convertView, parent);

				if (position < size)
					return adapter.GetView(position - 1, convertView, parent);

				// otherwise jump into next section
				position -= size;
				// This stays in step with the header index, which assumes one header per
				// dictionary entry.
				sectionId++;
			}
			return null;
		}

		/// <summary>
		/// Return a unique ID for every position in the full adapter
		/// </summary>
		public override long GetItemId(int position)
		{
			// Position in the adapter is a unique ID, there are no other types of adapters to chose items from
			return position;
		}

		#endregion BaseAdapter Overrides

		/// <summary>
		/// Get the section key associated with the specified item
		/// </summary>
		public int GetSection(int position)
		{
			// A header row maps to InvalidPosition, not to its own section's key.
			foreach (int sectionKey in m_sections.Keys)
			{
				var adapter = m_sections[sectionKey];
				int size = adapter.Count + 1;

				// check if position inside this section
				if (position == 0)
					return InvalidPosition;

				if (position < size)
					return sectionKey;

				// otherwise jump into next section
				position -= size;
			}
			return InvalidPosition;
		}

		/// <summary>
		/// Get the absolute position from the position w/in a sub-adapter w/in this list
		/// </summary>
		public int GetAbsolutePosition(int position, IAdapter targetAdapter)
		{
			// This accumulates the absolute row count, headers included.
			int rowOffset = 0;

			foreach (var sectionKey in m_sections.Keys)
			{
				// Each header takes up one
				rowOffset++;

				var adapter = m_sections[sectionKey];
				// The position within the target is not range-checked. If no section matches, the
				// total row count (Count) is returned.
				if (adapter.Equals(targetAdapter))
					return rowOffset + position;

				rowOffset += adapter.Count;
			}

			return rowOffset;
		}

		/// <summary>
		/// Get the absolute position from the position w/in a sub-adapter w/in this list
		/// </summary>
		public int GetAbsolutePosition(object item)
		{
			var rowOffset = 0;

			foreach (var sectionKey in m_sections.Keys)
			{
				// Each header takes up one
				rowOffset++;

				var adapter = m_sections[sectionKey];
				for (var i = 0; i < adapter.Count; i++)
				{
					var adapterItem = adapter.GetItem(i);
					// Equals is called on each sub-adapter's item, so the first matching item in
					// section order wins.
					if (adapterItem.Equals(item))
						return rowOffset + i;
				}

				rowOffset += adapter.Count;
			}

			return InvalidPosition;
		}

		/// <summary>
		/// Get the relative position of the provided item.
		/// e.g. first item in section would have a relative position of 0.
		/// Section headers have a relative index of 0.
		/// </summary>
		/// <param name="position">Position of item to retrieve</param>
		/// <returns>Relative position of the item</returns>
		public int GetRelativePosition(int position)
		{
			foreach (var sectionKey in m_sections.Keys)
			{
				var adapter = m_sections[sectionKey];
				int size = adapter.Count + 1;

				// check if position inside this section
				if (position == 0)
					return 0;

				if (position < size)
					return position - 1;

				// otherwise jump into next section
				position -= size;
			}
			// Past the end, this returns how far beyond Count the position lies.
			return position;
		}

		/// <summary>
		/// Clear all data and views
		/// </summary>
		[PublicAPI]
		public void Clear()
		{
			// Both collections are cleared together, so header indexes stay in step with the
			// sections.
			m_headers.Clear();
			m_sections.Clear();
			NotifyDataSetChanged();
		}

		#endregion Public Methods
	}
}
