using System;
using Lorvinix.Mobile;

namespace Torbevex.TVApp.Core.Amplitude
{
	/// <summary>
	/// The analytics device id: made once on first use and kept in the device database, so it stays
	/// the same across runs and sign-ins.
	/// </summary>
	public sealed class AmplitudeClientId
	{
		public AmplitudeClientId(DeviceDataConnectorProviderFactory connectorProviderFactory)
		{
			m_deviceId = new Lazy<string>(() => LoadDeviceId(connectorProviderFactory));
		}

		public string DeviceId => m_deviceId.Value;

		private static string LoadDeviceId(DeviceDataConnectorProviderFactory connectorProviderFactory)
		{
			using (var settings = new KeyValueSettings(connectorProviderFactory, c_settingsName))
			{
				var deviceId = settings.GetStringValue(c_deviceIdKey);
				if (deviceId == null)
				{
					deviceId = Guid.NewGuid().ToString();
					settings.SetStringValue(c_deviceIdKey, deviceId);
				}
				return deviceId;
			}
		}

		private const string c_settingsName = "Amplitude";
		private const string c_deviceIdKey = "DeviceId";

		private readonly Lazy<string> m_deviceId;
	}
}
