/*
 * Base for development tools that offer a fixed list of strings with one selection, exposed both
 * as the string and as its index in Items.
 */
namespace Lorvinix.Mobile.ViewModels.DevelopmentTools
{
	using System.Collections.ObjectModel;

	public abstract class ChoiceDevelopmentToolViewModel : DevelopmentToolViewModel
	{
		/// <summary>
		/// Property name that subclasses pass when raising SelectedItem change notifications.
		/// </summary>
		public static string SelectedItemProperty = "SelectedItem";
		public static string SelectedItemIndexProperty = "SelectedItemIndex";

		protected ChoiceDevelopmentToolViewModel(string title)
			: base(title)
		{
		}

		public abstract ReadOnlyCollection<string> Items { get; }

		public abstract string SelectedItem { get; set; }

		public int SelectedItemIndex
		{
			// Gives -1 when SelectedItem is not in Items, for example when it is null.
			get { return Items.IndexOf(SelectedItem); }
			set
			{
				// An index outside Items throws from the indexer, and choosing the already
				// selected item changes nothing and raises nothing.
				if (SelectedItem != Items[value])
				{
					SelectedItem = Items[value];
					RaisePropertyChanged(() => SelectedItemIndex);
				}
			}
		}
	}
}
