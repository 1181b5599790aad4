/*
 * Reads and writes the service endpoint kind in device settings and caches the value it read. A
 * write goes through the settings, whose ValueChanged event for that key clears the cache and
 * raises KindChanged; changes to other keys are ignored.
 */
using Libronix.Utility;
using System;

namespace Lorvinix.Mobile
{
	public sealed class DeviceSettingsServiceEndpointKindProvider : IServiceEndpointKindProvider
	{
		public event EventHandler KindChanged;

		public DeviceSettingsServiceEndpointKindProvider(DeviceSettings settings)
		{
			m_settings = settings;
			// The subscription is weak and is kept alive by this field, so the settings do not
			// keep this provider alive.
			m_subscription = m_settings.ValueChangedEventInfo.WeakSubscribe(m_settings, this, (t, s, e) => t.OnValueChanged(s, e));
		}

		public string GetKind()
		{
			// Defaults to the secure kind when nothing is stored.
			return m_kind ?? (m_kind = m_settings.GetStringValue(DeviceSettings.KeyServiceEndpointKind, ServiceEndpointUtility.EndpointKindSecure));
		}

		public void SetKind(string value)
		{
			m_settings.SetStringValue(DeviceSettings.KeyServiceEndpointKind, value);
		}

		void OnValueChanged(object sender, GenericEventArgs<string> e)
		{
			if (e.Value == DeviceSettings.KeyServiceEndpointKind)
			{
				m_kind = null;
				EventHandlerUtility.Raise(KindChanged, this);
			}
		}

		private readonly DeviceSettings m_settings;
		private readonly IDisposable m_subscription;
		private string m_kind;
	}
}
