/*
 * Base for all development tools, holding a title fixed at construction.
 */
namespace Lorvinix.Mobile.ViewModels.DevelopmentTools
{
	public abstract class DevelopmentToolViewModel : ViewModelBase
	{
		public string Title { get; private set; }

		protected DevelopmentToolViewModel(string title)
		{
			Title = title;
		}
	}
}
