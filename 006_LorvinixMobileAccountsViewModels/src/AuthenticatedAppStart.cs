using System.Threading.Tasks;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace Lorvinix.Mobile.Accounts.ViewModels
{
	/// <summary>
	/// From MvvmCross document:
	///
	/// ... this class is loosely generic - so that it can work with any types of ViewModel
	/// you supply. Of course you need to tell it something about your types, and you
	/// do this be overriding the NavigateToFirstViewModel (and if needed NavigateToHintedViewModel)
	/// methods.
	/// </summary>
	public class AuthenticatedAppStart<TViewModel, TSignInViewModel> : MvxAppStart
		where TViewModel : IMvxViewModel
		where TSignInViewModel : IMvxViewModel
	{

		private readonly AuthenticationManager m_authenticationManager;

		public AuthenticatedAppStart(AuthenticationManager authenticationManager, IMvxApplication application, IMvxNavigationService navigationService)
			: base(application, navigationService)
		{
			m_authenticationManager = authenticationManager;
		}

		/// <summary>
		/// Chooses the first screen from sign-in state only; the hint is ignored.
		/// </summary>
		protected override Task NavigateToFirstViewModel(object hint = null)
		{
			// Checked at start time, so a user who signs in later is not redirected by this class.
			if (m_authenticationManager.IsSignedIn)
			{
				return NavigationService.Navigate<TViewModel>();
			}
			else
			{
				return NavigationService.Navigate<TSignInViewModel>();
			}
		}
	}
}
