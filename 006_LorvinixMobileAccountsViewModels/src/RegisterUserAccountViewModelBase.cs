using System.Threading.Tasks;

namespace Lorvinix.Mobile.Accounts.ViewModels
{
	/// <summary>
	/// Super-class for RegisterUserAccountViewModel which provides registration specific authentication behavior overrides.
	/// </summary>
	public abstract class RegisterUserAccountViewModelBase : AuthenticationViewModelBase
	{
		private string m_name;

		protected RegisterUserAccountViewModelBase(AuthenticationManager authenticationManager, INetworkConnectivityService connectivityService)
			: base(authenticationManager, connectivityService)
		{
		}

		public string Name
		{
			get => m_name;
			set
			{
				if (SetPropertyField(() => Name, value, ref m_name))
				{
					CheckAuthenticationEnabled();
				}
			}
		}

		#region Base Class Overrides

		public override string AuthenticatingMessage => OurResources.RegisterRegistering;

		/// <summary>
		/// Registration can always be cancelled, even while a request is in flight.
		/// </summary>
		protected override bool IsCancellationEnabled()
		{
			return true;
		}

		/// <summary>
		/// Whitespace-only fields count as empty; all three fields and a network connection are
		/// required.
		/// </summary>
		protected override bool IsAuthenticationEnabled()
		{
			return !string.IsNullOrWhiteSpace(Name) && !string.IsNullOrWhiteSpace(EmailAddress)
				&& !string.IsNullOrWhiteSpace(Password) && HasActiveNetwork;
		}

		#endregion

		#region Protected Methods

		protected override Task<AuthenticateResult> AuthenticateCore()
		{
			return RegisterUserAsync(EmailAddress, Password, Name);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Runs the blocking call off the UI thread; a false result maps to FailureOther, so
		/// registration never reports FailureCannotChangeUsers.
		/// </summary>
		private Task<AuthenticateResult> RegisterUserAsync(string emailAddress, string password, string name)
		{
			// Run user registration in a task for convenience of async/await style programming, which handles execution
			// on the UI thread with ease. Returns the result via a Task<AuthenticateResult> for ease.
			return Task.Run(() => AuthenticationManager.RegisterUser(emailAddress, password, name) ? AuthenticateResult.Success : AuthenticateResult.FailureOther);
		}

		#endregion
	}
}
