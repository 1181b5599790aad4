/*
 * Base for development tools that run an action when selected, through the abstract Execute.
 */
namespace Lorvinix.Mobile.ViewModels.DevelopmentTools
{
	public abstract class ActionDevelopmentToolViewModel : DevelopmentToolViewModel
	{
		public abstract void Execute();

		protected ActionDevelopmentToolViewModel(string title)
			: base(title)
		{
		}
	}
}
