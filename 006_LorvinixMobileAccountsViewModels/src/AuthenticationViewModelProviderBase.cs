/*
 * Hooks to show a view after sign-in or registration; return true if shown.
 */
using MvvmCross;
using MvvmCross.Navigation;

namespace Lorvinix.Mobile.Accounts.ViewModels
{
	public abstract class AuthenticationViewModelProviderBase
	{
		public abstract bool ShowPostSignInViewModel();
		public abstract bool ShowPostRegisterViewModel();
	}
}
