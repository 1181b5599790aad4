/*
 * Bootstraps the app. Initialize first registers the sign-in view-model provider and runs the base
 * setup. It then registers the app model, product configuration, API clients and services in the
 * IoC container, configures the analytics client, validates authentication and registers the app
 * start. Device registration and update-manager startup run afterwards in a fire-and-forget async
 * method that only logs its errors. Each API client is registered with a factory, so every resolve
 * builds a new client signed with the OAuth credentials current at that moment.
 */
using System;
using Torbevex.TVApi.Client;
using Torbevex.TVApp.Core.Amplitude;
using Torbevex.TVApp.Core.ViewModels;
using Libronix.Utility;
using Libronix.Utility.Logging;
using Libronix.Utility.Net;
using Libronix.Utility.OAuth;
using Libronix.Utility.Security;
using Lorvinix.Mobile;
using Lorvinix.Mobile.Accounts;
using Lorvinix.Mobile.Accounts.ViewModels;
using Lorvinix.Mobile.ViewModels;
using Lorvinix.Mobile.ViewModels.DevelopmentTools;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace Torbevex.TVApp.Core
{
	// Setup:  Creates the initial ViewModel and IoC bootstrapping.
	// Updating: Register dependencies here for IoC creation.
	
	public class AppModel : AuthenticatedAppModel
	{
		static readonly Logger Log = LogManager.GetLogger(typeof(AppModel).Name);
		
		/// <summary>
		/// After sign-in or after registration, this provider goes straight to the main screen
		/// through the view dispatcher.
		/// </summary>
		private class OurAuthenticationViewModelProvider : AuthenticationViewModelProviderBase
		{
			public override bool ShowPostSignInViewModel()
			{
				Mvx.IoCProvider.Resolve<IMvxViewDispatcher>().ShowViewModel(new MvxViewModelRequest(typeof(MainViewModel), null, null));
				return true;
			}

			public override bool ShowPostRegisterViewModel()
			{
				Mvx.IoCProvider.Resolve<IMvxViewDispatcher>().ShowViewModel(new MvxViewModelRequest(typeof(MainViewModel), null, null));
				return true;
			}
		}

		private const string c_showDevelopmentToolsKey = "ShowDevelopmentTools";

		/// <summary>
		/// Nullable, so an unknown count (null) stays distinct from a count of zero.
		/// </summary>
		private int? m_unreadNotificationCount;

		public int? UnreadNotificationCount
		{
			get => m_unreadNotificationCount;
			set => SetPropertyField(() => UnreadNotificationCount, value, ref m_unreadNotificationCount);
		}

		/// <summary>
		/// Nothing is cached: every get and set goes through DeviceSettings, and null comes back
		/// when no value is stored under the key.
		/// </summary>
		public bool? ShowDevelopmentTools
		{
			get => Mvx.IoCProvider.Resolve<DeviceSettings>().GetValue<bool?>(c_showDevelopmentToolsKey, null);
			set
			{
				Mvx.IoCProvider.Resolve<DeviceSettings>().SetValue(c_showDevelopmentToolsKey, value);
				RaisePropertyChanged(() => ShowDevelopmentTools);
			}
		}

		// This is where you would register your dependencies with the IoC.
		public override void Initialize()
		{
			// This registration comes before base.Initialize, so the provider can already be
			// resolved while the base setup runs.
			Mvx.IoCProvider.RegisterSingleton<AuthenticationViewModelProviderBase>(() => new OurAuthenticationViewModelProvider());

			base.Initialize();
			
			Mvx.IoCProvider.RegisterSingleton<AppModel>(this);
			Mvx.IoCProvider.RegisterSingleton<ApplicationInfo>(() => ProductConfiguration.Instance);
			Mvx.IoCProvider.RegisterSingleton<AccountsApplicationInfo>(() => ProductConfiguration.Instance);
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<DevelopmentToolViewModelProvider, DevelopmentToolViewModelProvider>();
			// RegisterType with a factory builds a new client on each Resolve, so every caller
			// gets a client signed with the credentials that are current when it resolves.
			Mvx.IoCProvider.RegisterType<TVApiClient>(CreateTVApiClient);
			Mvx.IoCProvider.RegisterType<CommerceClient>(CreateCommerceClient);
			// Both services are constructed here, so their messenger subscriptions are active from
			// startup. Their constructor dependencies, including the KidsModeService that
			// WatchlistService takes, must be resolvable at this point.
			Mvx.IoCProvider.ConstructAndRegisterSingleton<RatingsService, RatingsService>();
			Mvx.IoCProvider.ConstructAndRegisterSingleton<WatchlistService, WatchlistService>();
			Mvx.IoCProvider.RegisterSingleton<DeviceDataConnectorProviderFactory>(() => new LocalDeviceDataConnectorProviderFactory());
			// The factory is resolved inside the lambda, so it is looked up only when the client
			// id is built.
			Mvx.IoCProvider.RegisterSingleton(() => new AmplitudeClientId(Mvx.IoCProvider.Resolve<DeviceDataConnectorProviderFactory>()));
			
			var applicationInfo = Mvx.IoCProvider.Resolve<ApplicationInfo>();
			// AmplitudeClient is set up through static properties taken from the registered
			// ApplicationInfo, which is the ProductConfiguration singleton.
			AmplitudeClient.ApplicationVersion = applicationInfo.ApplicationVersion;
			AmplitudeClient.UserAgent = applicationInfo.UserAgent;
			
			var authenticationManager = Mvx.IoCProvider.Resolve<AuthenticationManager>();
			// Authentication is validated before the app start is built around this same manager.
			authenticationManager.ValidateAuthentication(true);
			RegisterAppStart(new AuthenticatedAppStart<MainViewModel, IntroViewModel>(authenticationManager, this, Mvx.IoCProvider.Resolve<IMvxNavigationService>()));
			FinishInitialization();
			// When an activation starts a new session and the user is signed out, the intro screen
			// is shown again.
			ApplicationActivated += (sender, isNewSession) =>
			{
				if (!authenticationManager.IsSignedIn && isNewSession.Value)
				{
					Mvx.IoCProvider.Resolve<IMvxViewDispatcher>().ShowViewModel(new MvxViewModelRequest(typeof(IntroViewModel), null, null));
				}
			};
			// Not awaited: Initialize returns before device registration and the update manager
			// have finished.
			InitializeAsync();
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Don't let async void methods throw exceptions.")]
		private async void InitializeAsync()
		{
			try
			{
				await RegisterDevice(); // register for push notifications

				// Runs only after device registration completes; if registration throws, this step
				// is skipped and the error is logged below.
				await StartUpdateManager();
			}
			catch (Exception e)
			{
				Log.Error("Error during initialization: {0}", e);
			}
		}

		/// <summary>
		/// The credentials are read once, when the client is built; the header creator captures
		/// them and signs every request with an HMAC-SHA1 OAuth header.
		/// </summary>
		private static CommerceClient CreateCommerceClient()
		{
			AuthenticationManager authenticationManager = Mvx.IoCProvider.Resolve<AuthenticationManager>();
			OAuthCredentials credentials = authenticationManager.GetOAuthCredentials();

			return new CommerceClient(new WebServiceRequestSettings
			{
				AuthorizationHeaderCreator = requestInfo => OAuthUtility.CreateHmacSha1AuthorizationHeaderValue(
					requestInfo.Uri,
					requestInfo.Method,
					credentials.ConsumerToken,
					credentials.ConsumerSecret,
					credentials.AccessToken,
					credentials.AccessSecret),
				DefaultTimeout = TimeSpan.FromSeconds(30)
			});
		}
		
		/// <summary>
		/// Signs requests the same way as CreateCommerceClient, and also sets the app user agent
		/// and a base URI read from the "TVApiBaseUri" configuration key.
		/// </summary>
		private static TVApiClient CreateTVApiClient()
		{
			AuthenticationManager authenticationManager = Mvx.IoCProvider.Resolve<AuthenticationManager>();
			OAuthCredentials credentials = authenticationManager.GetOAuthCredentials();

			ApplicationInfo applicationInfo = Mvx.IoCProvider.Resolve<ApplicationInfo>();
			WebServiceRequestSettings settings = new WebServiceRequestSettings
			{
				AuthorizationHeaderCreator = requestInfo => OAuthUtility.CreateHmacSha1AuthorizationHeaderValue(
					requestInfo.Uri,
					requestInfo.Method,
					credentials.ConsumerToken,
					credentials.ConsumerSecret,
					credentials.AccessToken,
					credentials.AccessSecret),
				DefaultTimeout = TimeSpan.FromSeconds(30),
				UserAgent = applicationInfo.UserAgent,
			};
			Uri apiBaseUri = ServiceEndpointUtility.GetConfigurationUri("TVApiBaseUri");
			return new TVApiClient(apiBaseUri, settings);
		}
	}
}
