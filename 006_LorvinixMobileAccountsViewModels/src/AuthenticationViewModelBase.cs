using System;
using System.Threading.Tasks;
using System.Windows.Input;

using Libronix.Utility;
using Libronix.Utility.Logging;

using Lorvinix.Mobile.ViewModels;

using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MvvmCross.WeakSubscription;

namespace Lorvinix.Mobile.Accounts.ViewModels
{
	/// <summary>
	/// ViewModel for the "Sign In to Your Account" and "Register Account" panels. There is enough functional overlap
	/// that we chose to combine these behaviors into this base class. This class encapsulates the core behavior of
	/// binding to updated to the connectivity state and authentication command execution/cancellation.
	/// </summary>
	public abstract class AuthenticationViewModelBase : ViewModelBase
	{
		public const string c_emailAddressParameterKey = "emailAddress";
		public static readonly string ErrorOccurredEvent = nameof(ErrorOccurred);

		/// <summary>
		/// Published just before the next screen is shown, on success or when sign-in is skipped.
		/// </summary>
		public sealed class ShowingNextViewModelMessage : MvxMessage
		{
			public ShowingNextViewModelMessage(object sender)
				: base(sender)
			{
			}
		}

		#region Private Member Variables

		private readonly AuthenticationManager m_authenticationManager;
		private readonly INetworkConnectivityService m_connectivityService;
		private static readonly Logger Log = LogManager.GetLogger(typeof (AuthenticationViewModelBase).Name);

		private MvxCommand m_authenticateCommand;
		private MvxCommand m_cancelCommand;

		private string m_emailAddress;
		private string m_password;
		private bool m_hasActiveNetwork;
		private bool m_isAuthenticating = false;
		private bool m_hasError = false;

		#endregion

		#region Public Properties

		/// <summary>
		/// The message displayed while the AuthenticationManager is processing a logon request. This must be implemented
		/// by subclasses.
		/// </summary>
		public abstract string AuthenticatingMessage { get; }

		#endregion

		#region Constructors

		protected AuthenticationViewModelBase(AuthenticationManager authenticationManager, INetworkConnectivityService connectivityService)
		{
			m_authenticationManager = authenticationManager;
			m_connectivityService = connectivityService;

			// Seeds the network flag before subscribing so commands start with the current state
			// instead of waiting for a change.
			SetConnectivityType(m_connectivityService.ConnectivityType);
			// Weak subscription keeps the connectivity service from holding this view model alive
			// after its screen closes.
			m_connectivityService.WeakSubscribe(() => m_connectivityService.ConnectivityType, OnConnectivityPropertyChanged);
		}

		#endregion

		#region Protected Methods

		protected override void InitFromBundle(IMvxBundle parameters)
		{
			base.InitFromBundle(parameters);
			string emailAddress;
			// A missing key leaves emailAddress null; null or empty values keep any existing
			// EmailAddress.
			parameters.Data.TryGetValue(c_emailAddressParameterKey, out emailAddress);
			if (!StringUtility.IsNullOrEmpty(emailAddress))
				EmailAddress = emailAddress;
		}

		#endregion

		#region Public Bindable Properties

		/// <summary>
		/// The email address entered by the user.
		/// </summary>
		public string EmailAddress
		{
			get => m_emailAddress;
			set
			{
				if (SetPropertyField(() => EmailAddress, value, ref m_emailAddress))
				{
					CheckAuthenticationEnabled();
				}
			}
		}

		/// <summary>
		/// The password entered by the user.
		/// </summary>
		public string Password
		{
			get => m_password;
			set
			{
				if (SetPropertyField(() => Password, value, ref m_password))
				{
					CheckAuthenticationEnabled();
				}
			}
		}

		/// <summary>
		/// Is set to true while the AuthenticationManager is processing a login or registration request. When this
		/// this property is false, it implies that no such request is in flight.
		/// </summary>
		public bool IsAuthenticating
		{
			get => m_isAuthenticating;
			private set => SetPropertyField(() => IsAuthenticating, value, ref m_isAuthenticating);
		}

		public bool HasError
		{
			get => m_hasError;
			private set => SetPropertyField(() => HasError, value, ref m_hasError);
		}

		/// <summary>
		/// The command is created on first access, so CheckAuthenticationEnabled does nothing until
		/// a view binds to it.
		/// </summary>
		public ICommand AuthenticateCommand => m_authenticateCommand ?? (m_authenticateCommand = new MvxCommand(Authenticate, IsAuthenticationEnabled));

		public event EventHandler<MvxValueEventArgs<string>> ErrorOccurred;

		public ICommand CancelCommand => m_cancelCommand ?? (m_cancelCommand = new MvxCommand(Cancel, IsCancellationEnabled));

		#endregion

		#region Protected Bindable Properties

		/// <summary>
		/// A reference to the AuthenticationManager for use from sub-classes.
		/// </summary>
		protected AuthenticationManager AuthenticationManager => m_authenticationManager;

		/// <summary>
		/// Boolean flag indicating whether an active network connection is available.
		/// </summary>
		protected bool HasActiveNetwork => m_hasActiveNetwork;

		#endregion

		#region Protected Methods

		/// <summary>
		/// Any input that feeds IsAuthenticationEnabled must call this, or the bound button keeps a
		/// stale enabled state.
		/// </summary>
		protected virtual void CheckAuthenticationEnabled()
		{
			m_authenticateCommand?.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Async void because it is a command handler; exceptions from AuthenticateCore are caught
		/// and logged below.
		/// </summary>
		protected async void Authenticate()
		{
			// Guards against a second tap while a request runs, since the command's can-execute
			// does not look at IsAuthenticating.
			if (IsAuthenticating)
			{
				Log.Warn("AuthenticationManager is still waiting for a response.");
				return;
			}

			// Defaults to FailureOther so a thrown exception ends as a failure shown as an
			// incorrect-credentials message.
			var result = AuthenticateResult.FailureOther;

			// Attempt authentication/registration.
			try
			{
				IsAuthenticating = true;
				result = await AuthenticateCore();
			}
			catch (Exception ex)
			{
				Log.Error("Error signing in: {0}", ex);
			}

			// Update state.
			HasError = result != AuthenticateResult.Success;
			// Reset after HasError so bound views see the error state set before the busy
			// indicator clears.
			IsAuthenticating = false;

			// Navigate to next screen or show error.
			if (result == AuthenticateResult.Success)
			{
				ShowNextViewModel();
			}
			else
			{
				// Only FailureCannotChangeUsers gets its own message; every other failure
				// shows the incorrect-credentials text.
				var message = result == AuthenticateResult.FailureCannotChangeUsers
					? OurResources.SignInFailedCannotChangeUsers
					: OurResources.SignInFailedIncorrectCredentials;

				ErrorOccurred.Raise(this, message);
			}
		}

		protected virtual void Cancel()
		{
			NavigationService.Close(this);
		}

		protected void ShowNextViewModel()
		{
			Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ShowingNextViewModelMessage(this));
			ShowNextViewModelCore();
		}

		#endregion

		#region Private Methods

		private void SetConnectivityType(NetworkConnectivityType connectivityType)
		{
			// Since updating commands is potentially expensive, we will check for a change to make sure we need
			// to even bother.
			var oldHasActiveNetwork = m_hasActiveNetwork;
			// Any connectivity type other than None counts as active network.
			m_hasActiveNetwork = connectivityType != NetworkConnectivityType.None;
			if (m_hasActiveNetwork != oldHasActiveNetwork)
			{
				CheckAuthenticationEnabled();
			}
		}

		private void OnConnectivityPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			SetConnectivityType(m_connectivityService.ConnectivityType);
		}

		#endregion

		#region Methods to be Implemented by Sub-Classes

		protected abstract bool IsCancellationEnabled();
		protected abstract bool IsAuthenticationEnabled();
		protected abstract Task<AuthenticateResult> AuthenticateCore();
		protected abstract void ShowNextViewModelCore();

		#endregion
	}
}
