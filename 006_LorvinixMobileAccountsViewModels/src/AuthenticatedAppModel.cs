/*
 * Wires up authentication services for the app at startup by registering lazily built singletons
 * in the MvvmCross IoC container. The AuthenticationManager registration also builds the user data
 * connector provider factory as a side effect. Because of that,
 * CreateUserDataConnectorProviderFactory resolves the manager before returning the field. Service
 * clients get their OAuth credentials from that same manager, and each new app session awaits a
 * session-start log through TouchPointsManager.
 */
using System;
using System.Threading.Tasks;
using Libronix.Utility.Logging;
using Libronix.Utility.Net;
using Lorvinix.Mobile;
using Lorvinix.Mobile.ViewModels;
using MvvmCross;
using MvvmCross.IoC;

namespace Lorvinix.Mobile.Accounts.ViewModels
{
	public abstract class AuthenticatedAppModel : AppModelBase
	{
		private static readonly Logger Log = LogManager.GetLogger(typeof (AuthenticatedAppModel).Name);
		private AuthenticatedUserDataConnectorProviderFactory m_authenticatedUserDataConnectorProviderFactory;

		public override void Initialize() {
			using (LogUtility.TimedDebug(Log, "AuthenticatedAppModel.Initialize")) {
				base.Initialize();

				// This factory runs on the first resolve, not here. Besides building the manager,
				// it assigns m_authenticatedUserDataConnectorProviderFactory, which stays null
				// until then.
				Mvx.IoCProvider.RegisterSingleton<AuthenticationManager>(() => {
					var authenticationManager = new AuthenticationManager(Mvx.IoCProvider.Resolve<IAccountStore>(),
						Mvx.IoCProvider.Resolve<INetworkConnectivityService>(),
						CreateAuthenticationManagerSettings,
						Mvx.IoCProvider.Resolve<IServiceEndpointKindProvider>());

					m_authenticatedUserDataConnectorProviderFactory = new AuthenticatedUserDataConnectorProviderFactory(authenticationManager);

					return authenticationManager;
				});

				Mvx.IoCProvider.RegisterSingleton<ServiceClientFactory>(() => {
					// Credentials are supplied through a delegate, so they are read from the
					// AuthenticationManager singleton whenever the delegate runs rather than
					// captured at registration time.
					return new ServiceClientFactory(Mvx.IoCProvider.Resolve<CookieManager>(), () => {
						return Mvx.IoCProvider.Resolve<AuthenticationManager>().GetOAuthCredentials();
					}, Mvx.IoCProvider.Resolve<ApplicationInfo>().UserAgent, Mvx.IoCProvider.Resolve<AccountsApplicationInfo>().Storefront);
				});

				Mvx.IoCProvider.LazyConstructAndRegisterSingleton<TouchPointsManager, TouchPointsManager>();
			}
		}
		
		protected override UserDataConnectorProviderFactory CreateUserDataConnectorProviderFactory()
		{
			//Make sure we get one of these first, creating it also creates the connector provider factory
			Mvx.IoCProvider.Resolve<AuthenticationManager>();

			// Initialize must have run first, because its AuthenticationManager registration is
			// what assigns this field during the resolve above.
			return m_authenticatedUserDataConnectorProviderFactory;
		}

		/// <summary>
		/// The base handler runs first; then only a new session awaits the session-start log, and a
		/// resumed session logs nothing.
		/// </summary>
		protected override async void OnApplicationActivatedCore(bool isNewSession) {
			base.OnApplicationActivatedCore(isNewSession);

			if (isNewSession) {
				await LogSessionStart();
			}
		}
		protected async Task RegisterDevice() {
			var deviceManager = Mvx.IoCProvider.Resolve<DeviceManager>();

			await deviceManager.Register();
		}
		private async Task LogSessionStart() {
			var touchPointsManager = Mvx.IoCProvider.Resolve<TouchPointsManager>();

			await touchPointsManager.LogSessionStart();
		}

		/// <summary>
		/// Passed to AuthenticationManager as a delegate, so ApplicationInfo and CookieManager are
		/// resolved when the settings are requested, not when Initialize registers the singleton.
		/// </summary>
		private static AuthenticationManagerSettings CreateAuthenticationManagerSettings()
		{
			var applicationInfo = Mvx.IoCProvider.Resolve<ApplicationInfo>();
			var consumerInfo = applicationInfo.GetConsumerInfo();

			return new AuthenticationManagerSettings
			{
				ApplicationName = applicationInfo.ApplicationName,
				ConsumerToken = consumerInfo.Token,
				ConsumerSecret = consumerInfo.Secret,
				UserAgent = applicationInfo.UserAgent,
				CookieManager = Mvx.IoCProvider.Resolve<CookieManager>(),
			};
		}
	}
}
