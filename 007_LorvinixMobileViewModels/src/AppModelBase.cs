namespace Lorvinix.Mobile.ViewModels
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq.Expressions;
	using System.Threading.Tasks;
	using Libronix.Utility;
	using Libronix.Utility.Net;
	using Lorvinix.Mobile.Update;
	using MvvmCross;
	using MvvmCross.Core;
	using MvvmCross.IoC;
	using MvvmCross.ViewModels;

	/// <summary>
	/// Base of the app model: registers the shared device and user services, and tells when the
	/// app comes to the foreground.
	/// </summary>
	/// <remarks>
	/// The registrations are lazy: the app model registers ApplicationInfo and its own device data
	/// factory only after this Initialize returns.
	/// </remarks>
	public abstract class AppModelBase : MvxApplication, INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised when initialization finishes and each time the app comes back to the foreground;
		/// the value tells whether a new session starts.
		/// </summary>
		public event EventHandler<GenericEventArgs<bool>> ApplicationActivated;

		public override void Initialize()
		{
			base.Initialize();

			Mvx.IoCProvider.RegisterSingleton<DeviceSettings>(() => new DeviceSettings(GetDeviceDataConnectorProviderFactory()));
			Mvx.IoCProvider.RegisterSingleton<UserDataConnectorProviderFactory>(() => CreateUserDataConnectorProviderFactory());
			Mvx.IoCProvider.RegisterSingleton<UserSettings>(() => new UserSettings(Mvx.IoCProvider.Resolve<UserDataConnectorProviderFactory>()));
			Mvx.IoCProvider.RegisterSingleton<CookieManager>(() => new CookieManager());
			Mvx.IoCProvider.RegisterSingleton<DeviceSettingsServiceEndpointKindProvider>(() => CreateServiceEndpointKindProvider());
			Mvx.IoCProvider.RegisterSingleton<IServiceEndpointKindProvider>(() => Mvx.IoCProvider.Resolve<DeviceSettingsServiceEndpointKindProvider>());
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<UpdateManager, UpdateManager>();
		}

		protected virtual UserDataConnectorProviderFactory CreateUserDataConnectorProviderFactory()
		{
			return new LocalUserDataConnectorProviderFactory();
		}

		/// <summary>
		/// Called when the app model has registered everything: service endpoints can be read from
		/// here on, and the app counts as activated in a new session.
		/// </summary>
		protected void FinishInitialization()
		{
			Mvx.IoCProvider.Resolve<IServiceEndpointKindProvider>();

			IMvxLifetime lifetime;
			if (Mvx.IoCProvider.TryResolve(out lifetime))
				lifetime.LifetimeChanged += OnLifetimeChanged;

			OnApplicationActivated();
		}

		/// <summary>
		/// A newer version found by a check is offered through the platform's installer.
		/// </summary>
		protected Task StartUpdateManager()
		{
			var updateManager = Mvx.IoCProvider.Resolve<UpdateManager>();
			updateManager.UpdateAvailable += async (sender, entry) => await updateManager.InstallUpdate(entry);
			return updateManager.Start();
		}

		protected virtual void OnApplicationActivatedCore(bool isNewSession)
		{
			ApplicationActivated.Raise(this, isNewSession);
		}

		protected bool SetPropertyField<T>(Expression<Func<T>> property, T value, ref T field)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
				return false;

			field = value;
			RaisePropertyChanged(property);
			return true;
		}

		protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(((MemberExpression) property.Body).Member.Name));
		}

		private static DeviceDataConnectorProviderFactory GetDeviceDataConnectorProviderFactory()
		{
			DeviceDataConnectorProviderFactory factory;
			return Mvx.IoCProvider.TryResolve(out factory) ? factory : new LocalDeviceDataConnectorProviderFactory();
		}

		/// <summary>
		/// Service endpoints are looked up through ServiceEndpointUtility, so the provider is
		/// registered there as soon as it exists.
		/// </summary>
		private static DeviceSettingsServiceEndpointKindProvider CreateServiceEndpointKindProvider()
		{
			var provider = new DeviceSettingsServiceEndpointKindProvider(Mvx.IoCProvider.Resolve<DeviceSettings>());
			ServiceEndpointUtility.RegisterServiceEndpointKindProvider(provider);
			return provider;
		}

		private void OnLifetimeChanged(object sender, MvxLifetimeEventArgs e)
		{
			if (e.LifetimeEvent == MvxLifetimeEvent.ActivatedFromMemory)
			{
				OnApplicationActivated();
			}
			else if (e.LifetimeEvent == MvxLifetimeEvent.Deactivated)
			{
				lock (m_lock)
				{
					m_isActive = false;
					m_deactivatedTime = DateTime.UtcNow;
				}
			}
		}

		/// <summary>
		/// A session is new at the first activation, and when the app has been in the background
		/// for at least the session timeout.
		/// </summary>
		private void OnApplicationActivated()
		{
			bool isNewSession;
			lock (m_lock)
			{
				if (m_isActive)
					return;

				m_isActive = true;
				isNewSession = m_deactivatedTime == null || DateTime.UtcNow - m_deactivatedTime.Value >= s_sessionTimeout;
			}

			OnApplicationActivatedCore(isNewSession);
		}

		private static readonly TimeSpan s_sessionTimeout = TimeSpan.FromMinutes(30);

		private readonly object m_lock = new object();
		private bool m_isActive;
		private DateTime? m_deactivatedTime;
	}
}
