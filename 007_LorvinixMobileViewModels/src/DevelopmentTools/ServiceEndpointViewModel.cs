/*
 * Choice tool that picks the service endpoint kind from a fixed list of five. It stores the choice
 * through the device settings provider, then alerts the user and restarts the app.
 */
namespace Lorvinix.Mobile.ViewModels.DevelopmentTools
{
	using System.Collections.ObjectModel;

	using Libronix.Utility;

	using MvvmCross;
	using System;

	public sealed class ServiceEndpointViewModel : ChoiceDevelopmentToolViewModel
	{
		private readonly DeviceSettingsServiceEndpointKindProvider m_serviceEndpointKindProvider;
		private readonly ReadOnlyCollection<string> m_serviceTypes;
		private string m_selectedServiceType;

		public ServiceEndpointViewModel(DeviceSettingsServiceEndpointKindProvider serviceEndpointKindProvider) : base("Service endpoint")
		{
			m_serviceEndpointKindProvider = serviceEndpointKindProvider;
			m_serviceTypes = new string[] { "Secure", "Beta", "Internal", "Test", "Debug" }.AsReadOnly();
			// With no stored kind, the selection falls back to the first item, "Secure", without
			// writing it to the provider.
			m_selectedServiceType = m_serviceEndpointKindProvider.GetKind() ?? m_serviceTypes[0];
		}

		public override ReadOnlyCollection<string> Items
		{
			get { return m_serviceTypes; }
		}

		public override string SelectedItem
		{
			get { return m_selectedServiceType; }
			set
			{
				// Only when SetPropertyField reports true is the kind stored and the restart
				// begun.
				if (SetPropertyField(SelectedItemProperty, value, ref m_selectedServiceType))
				{
					m_serviceEndpointKindProvider.SetKind(value);

					Restart();
				}
			}
		}

		/// <summary>
		/// The method is async void, so the setter does not wait: the property has already changed
		/// when the alert appears, and RestartApp runs only after AlertAsync completes.
		/// </summary>
		private async void Restart()
		{
			await Mvx.IoCProvider.Resolve<IUserInteraction>().AlertAsync("The app must be restarted.", "", "OK");
			Mvx.IoCProvider.Resolve<IApplicationUtilityService>().RestartApp();
		}
	}
}
