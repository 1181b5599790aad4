/*
 * Backs the settings screen, covering sign-in state, kids mode, plus subscription, connectivity,
 * version, and commands for help, privacy, sign-in/out and restoring purchases. The constructor
 * takes initial values from the services and then listens for changes. Authentication changes
 * arrive through a normal event. Kids-mode, subscription and connectivity changes arrive through
 * weak property subscriptions, and each handler raises the matching property change or refreshes a
 * caption.
 */
using System;
using Torbevex.TVApp.Core.Amplitude;
using Lorvinix.Mobile;
using Lorvinix.Mobile.Accounts;
using Lorvinix.Mobile.ViewModels;

using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.WebBrowser;
using MvvmCross.WeakSubscription;

using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;
using Libronix.Utility;
using MvvmCross.Commands;

#pragma warning disable 67

namespace Torbevex.TVApp.Core.ViewModels
{
	public class SettingsViewModel : ViewModelBase
	{
		public SettingsViewModel(AuthenticationManager authenticationManager, ApplicationInfo applicationInfo,
			KidsModeService kidsModeService, INetworkConnectivityService networkConnectivityService,
			ProductManagerBase productManager)
		{
			m_networkConnectivityService = networkConnectivityService;
			m_authenticationManager = authenticationManager;
			// This is a strong event subscription, unlike the weak ones below, so the
			// authentication manager keeps this view model reachable while subscribed.
			m_authenticationManager.AuthenticationStateChanged += OnUserUpdated;
			m_applicationInfo = applicationInfo;
			m_kidsModeService = kidsModeService;
			m_networkConnectivity = networkConnectivityService.ConnectivityType != NetworkConnectivityType.None;
			m_productManager = productManager;

			// IsSignedIn must be set before UpdateSignInOutText, because both captions depend on
			// it.
			IsSignedIn = m_authenticationManager.IsSignedIn;

			UpdateSignInOutText();
			UpdateKidsModeText();

			// Weak subscriptions let this view model be collected while the services live on. Each
			// handler fires only for the named property.
			m_kidsModeService.WeakSubscribe(() => m_kidsModeService.IsKidsMode, OnIsKidsModeChanged);
			m_kidsModeService.WeakSubscribe(() => m_kidsModeService.HasPlusSubscription, OnHasPlusSubscriptionChanged);
			m_networkConnectivityService.WeakSubscribe(() => m_networkConnectivityService.ConnectivityType,
				OnConnectivityUpdated);
		}

		public bool IsSignedIn { get; private set; }

		public string Version => m_applicationInfo.ApplicationVersion;

		public bool IsKidsMode
		{
			get => m_kidsModeService.IsKidsMode;
			set
			{
				// Raises no change notification itself. OnIsKidsModeChanged does that when the
				// service reports the new value. The analytics "Type" is read back from the
				// service after setting, so it reflects what the service holds.
				m_kidsModeService.IsKidsMode = value;
				var parameters = new System.Collections.Generic.Dictionary<string, object>
				{
					{ "Type", IsKidsMode ? "enter" : "exit" }
				};
				AmplitudeClient.SubmitEvent("Kids Mode", parameters);
			}
		}

		public string Account
		{
			get => m_account;
			private set => SetPropertyField(nameof(Account), value, ref m_account);
		}

		public string SignInOutText
		{
			get => m_logInOutText;
			private set => SetPropertyField(nameof(SignInOutText), value, ref m_logInOutText);
		}

		public string KidsModeText
		{
			get => m_kidsModeText;
			private set => SetPropertyField(nameof(KidsModeText), value, ref m_kidsModeText);
		}

		public bool HasPlusSubscription => m_kidsModeService.HasPlusSubscription;

		/// <summary>
		/// A new command is built on each get, except ShowHelpCommand, which is created once and
		/// cached.
		/// </summary>
		public ICommand AccountCommand => new MvxCommand(SignInFromAccount);

		public ICommand ShowHelpCommand =>
			m_showHelpCommand ??= new MvxCommand(() =>
			{
				var browserTask = Mvx.IoCProvider.Resolve<IMvxWebBrowserTask>();
				browserTask.ShowWebPage(OurResources.TorbevexTVSupportGroupLink);
			});

		public ICommand ShowPrivacyCommand => new MvxCommand(ShowPrivacyView);

		public ICommand SignInOutCommand => new MvxCommand(SignInOut);

		public ICommand SignInCommand => new MvxCommand(SignIn);

		public ICommand SignOutCommand => new MvxCommand(SignOut);

		public ICommand RestorePurchasesCommand => new MvxCommand(RestorePurchases);

		private void OnUserUpdated(object sender, EventArgs e)
		{
			IsSignedIn = m_authenticationManager.IsSignedIn;
			UpdateSignInOutText();
		}

		private void UpdateSignInOutText()
		{
			// When signed in, Account is the user's email, or null if the user or email is
			// missing. Otherwise it is the not-signed-in caption.
			Account = IsSignedIn ? (m_authenticationManager.User?.Email)?.Value : OurResources.AboutAccountNotSignedIn;
			SignInOutText = IsSignedIn ? OurResources.SignOutCaption : OurResources.SignInCaption;
		}

		private void UpdateKidsModeText()
		{
			KidsModeText = IsKidsMode ? OurResources.ExitKidsModeCaption : OurResources.EnterKidsModeCaption;
		}

		private void SignIn()
		{
			NavigationService.Navigate<IntroViewModel>();
		}

		private void SignOut()
		{
			m_authenticationManager.SignOut();
		}

		/// <summary>
		/// Does nothing when already signed in. Unlike SignInOut, it never offers sign-out.
		/// </summary>
		private void SignInFromAccount()
		{
			if (IsSignedIn)
				return;
			SignIn();
		}

		private void SignInOut()
		{
			if (IsSignedIn)
			{
				// Sign-out runs only if the user confirms. Cancel does nothing. The resulting
				// state change comes back through OnUserUpdated.
				Mvx.IoCProvider.Resolve<IUserInteraction>()
					.Confirm("Are you sure you want to sign out?", SignOut, null, "Sign Out", "Cancel");
			}
			else
			{
				SignIn();
			}
		}

		private void RestorePurchases()
		{
			m_productManager.RestorePurchases();
		}

		private void ShowPrivacyView()
		{
			NavigationService.Navigate<PrivacyPolicyViewModel>();
		}

		/// <summary>
		/// The caption is refreshed here because the IsKidsMode setter does not update it.
		/// </summary>
		private void OnIsKidsModeChanged(object sender, EventArgs args)
		{
			RaisePropertyChanged(nameof(IsKidsMode));
			UpdateKidsModeText();
		}

		private void OnHasPlusSubscriptionChanged(object sender, EventArgs args)
		{
			RaisePropertyChanged(nameof(HasPlusSubscription));
		}

		/// <summary>
		/// Any connectivity type other than None counts as connected, matching the constructor's
		/// initial check.
		/// </summary>
		private void OnConnectivityUpdated(object sender, PropertyChangedEventArgs e)
		{
			HasNetworkConnectivity =
				m_networkConnectivityService.ConnectivityType != NetworkConnectivityType.None;
		}

		public bool HasNetworkConnectivity
		{
			get => m_networkConnectivity;
			private set =>
				SetPropertyField(() => HasNetworkConnectivity, value, ref m_networkConnectivity);
		}

		private readonly AuthenticationManager m_authenticationManager;
		private readonly ApplicationInfo m_applicationInfo;
		private readonly ProductManagerBase m_productManager;
		private string m_account;
		private string m_logInOutText;
		private ICommand m_showHelpCommand;
		private readonly KidsModeService m_kidsModeService;
		private string m_kidsModeText;
		private readonly INetworkConnectivityService m_networkConnectivityService;
		private bool m_networkConnectivity;
	}
}
