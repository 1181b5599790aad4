/*
 * Base for development tools that only show a read-only text value beside their title.
 */
namespace Lorvinix.Mobile.ViewModels.DevelopmentTools
{
	public abstract class LabelDevelopmentToolViewModel : DevelopmentToolViewModel
	{
		public abstract string Value { get; }

		protected LabelDevelopmentToolViewModel(string title) : base(title)
		{
		}
	}
}
