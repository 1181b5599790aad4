using System.Threading.Tasks;
using System.Windows.Input;
using Libronix.Utility;
using Libronix.Utility.IfNotNull;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Lorvinix.Mobile.Accounts.ViewModels
{
	/// <summary>
	/// Super-class for SignInViewModel that provides sign-in specific behavior overrides.
	/// </summary>
	public abstract class SignInViewModelBase : AuthenticationViewModelBase
	{
		public const string ReasonKey = "Reason";
		public const string ReasonReauthenticate = "Reauthenticate";

		#region Constructors

		protected SignInViewModelBase(AuthenticationManager authenticationManager, INetworkConnectivityService connectivityService)
			: base(authenticationManager, connectivityService)
		{
		}

		#endregion

		private MvxCommand m_skipSignInCommand;
		private bool m_isReauthenticating;

		public override string AuthenticatingMessage => OurResources.SignInSigningIn;

		/// <summary>
		/// Indicates whether the user is signing in again to an existing account.
		/// </summary>
		public bool IsReauthenticating => m_isReauthenticating;

		/// <summary>
		/// Skipping shows the next screen without signing in, and still publishes
		/// ShowingNextViewModelMessage.
		/// </summary>
		public ICommand SkipSignInCommand => m_skipSignInCommand ?? (m_skipSignInCommand = new MvxCommand(ShowNextViewModel));

		#region Overrides

		protected override void InitFromBundle(IMvxBundle parameters)
		{
			base.InitFromBundle(parameters);

			// Only the exact value "Reauthenticate" under "Reason" turns this on; a missing key
			// leaves it false.
			m_isReauthenticating = parameters.Data.GetValueOrDefault(ReasonKey) == ReasonReauthenticate;

			// Fill in EmailAddress from current user if reauthenticating.
			if (m_isReauthenticating && AuthenticationManager.User != null && EmailAddress == null)
			{
				// An email passed through the bundle takes priority, since this runs only when
				// EmailAddress is still null.
				EmailAddress = AuthenticationManager.User.Email.IfNotNull(x => x.Value);
			}
		}

		protected override bool IsCancellationEnabled()
		{
			return true;
		}

		protected override bool IsAuthenticationEnabled()
		{
			return !string.IsNullOrWhiteSpace(EmailAddress) && !string.IsNullOrWhiteSpace(Password) && HasActiveNetwork;
		}

		protected override Task<AuthenticateResult> AuthenticateCore()
		{
			return SignInAsync(EmailAddress, Password);
		}

		#endregion

		#region Private Methods

		private Task<AuthenticateResult> SignInAsync(string emailAddress, string password)
		{
			// Run sign-in in a task for convenience of async/await style programming, which handles execution
			// on the UI thread with ease. Returns the result via a Task<AuthenticateResult> for ease.
			return Task.Run(() => AuthenticationManager.SignInWithUsername(emailAddress, password, m_isReauthenticating));
		}

		#endregion
	}
}
