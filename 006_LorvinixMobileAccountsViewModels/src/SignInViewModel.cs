/*
 * Backs the sign-in screen. It adds a lost-password command that opens the configured URL in a
 * control-less browser and chooses what follows a successful sign-in or a skipped one.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Lorvinix.Mobile.Accounts.ViewModels
{
	/// <summary>
	/// ViewModel class used to back the bindings on the "Sign In" panel.
	/// </summary>
	public sealed class SignInViewModel : SignInViewModelBase
	{
		private readonly AccountsApplicationInfo m_applicationInfo;
		private MvxCommand m_lostPasswordCommand;

		public SignInViewModel(AuthenticationManager authenticationManager, INetworkConnectivityService connectivityService, AccountsApplicationInfo applicationInfo)
			: base(authenticationManager, connectivityService)
		{
			m_applicationInfo = applicationInfo;
		}

		/// <summary>
		/// Created lazily on first access and reused after that.
		/// </summary>
		public MvxCommand LostPasswordCommand => m_lostPasswordCommand ?? (m_lostPasswordCommand = new MvxCommand(HandleLostPassword));

		public void HandleLostPassword()
		{
			NavigationService.Navigate<Lorvinix.Mobile.ViewModels.Browser.BrowserViewModel, Lorvinix.Mobile.ViewModels.Browser.BrowserViewModelParameters>(new Lorvinix.Mobile.ViewModels.Browser.BrowserViewModelParameters
			{
				Uri = m_applicationInfo.LostPasswordUrl,
				ShowControls = false
			});
		}

		#region Overrides

		protected override void ShowNextViewModelCore()
		{
			// While reauthenticating, the provider is never consulted and the view model simply
			// closes. Otherwise it closes only when no provider is registered or the provider
			// shows nothing.
			if (IsReauthenticating || !Mvx.IoCProvider.TryResolve<AuthenticationViewModelProviderBase>(out var authenticationViewModelProvider)
				|| !authenticationViewModelProvider.ShowPostSignInViewModel())
			{
				// Close yourself, since there is no follow-on view model.
				Close(this);
			}
		}

		#endregion
	}
}
