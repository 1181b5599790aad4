namespace Lorvinix.Mobile.ViewModels
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Windows.Input;
	using Libronix.Utility;
	using MvvmCross.Commands;

	/// <summary>
	/// A view model that shows a list of items and lets the user select one.
	/// </summary>
	public abstract class ListViewModelBase<TItem> : ViewModelBase
	{
		/// <summary>
		/// The items are stored without going through the Items setter, which subclasses may
		/// override to reject replacing the list.
		/// </summary>
		protected ListViewModelBase(IEnumerable<TItem> items)
		{
			m_items = items?.ToReadOnlyCollection();
		}

		public virtual ReadOnlyCollection<TItem> Items
		{
			get { return m_items; }
			protected set { SetPropertyField(nameof(Items), value, ref m_items); }
		}

		public ICommand SelectItemCommand
		{
			get { return m_selectItemCommand ?? (m_selectItemCommand = new MvxCommand<TItem>(SelectItemCore)); }
		}

		/// <summary>
		/// Called with the item the user selected; the default does nothing.
		/// </summary>
		protected virtual void SelectItemCore(TItem item)
		{
		}

		private ReadOnlyCollection<TItem> m_items;
		private MvxCommand<TItem> m_selectItemCommand;
	}
}
