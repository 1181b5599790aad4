using System.Windows.Input;

namespace Lorvinix.Mobile
{
	public static class ICommandUtility
	{
		public static bool TryExecute(this ICommand command, object parameter = null)
		{
			if (command.CanExecute(parameter))
			{
				command.Execute(parameter);
				return true;
			}
			return false;
		}
	}
}
