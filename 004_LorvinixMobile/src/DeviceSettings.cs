/*
 * Key-value settings kept in a database named "DeviceSettings.db", plus the key under which the
 * service endpoint kind is stored.
 */
using Libronix.Utility.Data;

namespace Lorvinix.Mobile
{
	public sealed class DeviceSettings : KeyValueSettings
	{
		public DeviceSettings(IConnectorProviderFactory connectorProviderFactory) : base(connectorProviderFactory, "DeviceSettings")
		{
		}
		public const string KeyServiceEndpointKind = "ServiceEndpointKind";
	}
}
