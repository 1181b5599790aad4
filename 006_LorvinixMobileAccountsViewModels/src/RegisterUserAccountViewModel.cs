/*
 * Backs the account-creation screen. It adds commands that open the privacy policy and terms pages
 * in an in-app browser using URLs from AccountsApplicationInfo. After a successful registration it
 * asks the registered view model provider for a follow-on screen and closes itself otherwise.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Lorvinix.Mobile.Accounts.ViewModels
{
	/// <summary>
	/// ViewModel class used to back the bindings on the "Create Your Account" panel.
	/// </summary>
	public sealed class RegisterUserAccountViewModel : RegisterUserAccountViewModelBase
	{
		private readonly AccountsApplicationInfo m_applicationInfo;
		private MvxCommand m_showTermsCommand;
		private MvxCommand m_showPrivacyPolicyCommand;

		public RegisterUserAccountViewModel(AuthenticationManager authenticationManager, INetworkConnectivityService connectivityService, AccountsApplicationInfo applicationInfo)
			: base(authenticationManager, connectivityService)
		{
			m_applicationInfo = applicationInfo;
		}

		/// <summary>
		/// Created on first access and then reused, so bindings always see the same command
		/// instance.
		/// </summary>
		public MvxCommand ShowPrivacyPolicyCommand => m_showPrivacyPolicyCommand ?? (m_showPrivacyPolicyCommand = new MvxCommand(ShowPrivacyPolicy));

		public MvxCommand ShowTermsCommand => m_showTermsCommand ?? (m_showTermsCommand = new MvxCommand(ShowTermsAndConditions));

		public void ShowPrivacyPolicy()
		{
			// Opens the browser view model without its navigation controls, pointed at the
			// configured privacy policy URL; the terms command below does the same with its own
			// URL.
			NavigationService.Navigate<Lorvinix.Mobile.ViewModels.Browser.BrowserViewModel, Lorvinix.Mobile.ViewModels.Browser.BrowserViewModelParameters>(new Lorvinix.Mobile.ViewModels.Browser.BrowserViewModelParameters
			{
				Uri = m_applicationInfo.PrivacyPolicyUrl,
				ShowControls = false
			});
		}

		public void ShowTermsAndConditions()
		{
			NavigationService.Navigate<Lorvinix.Mobile.ViewModels.Browser.BrowserViewModel, Lorvinix.Mobile.ViewModels.Browser.BrowserViewModelParameters>(new Lorvinix.Mobile.ViewModels.Browser.BrowserViewModelParameters
			{
				Uri = m_applicationInfo.TermsAndConditionsUrl,
				ShowControls = false
			});
		}

		#region Overrides

		protected override void ShowNextViewModelCore()
		{
			// TryResolve fails when no provider is registered. Either that or a false return from
			// ShowPostRegisterViewModel closes this view model, and the provider is only asked to
			// show a view when it resolved.
			if (!Mvx.IoCProvider.TryResolve<AuthenticationViewModelProviderBase>(out var authenticationViewModelProvider)
				|| !authenticationViewModelProvider.ShowPostRegisterViewModel())
			{
				// Close yourself, since there is no follow-on view model.
				Close(this);
			}
		}

		#endregion
	}
}
