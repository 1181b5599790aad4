/*
 * Supplies the lazily created inner factory: local-file databases under the application support
 * path's "Device" folder.
 */
using Libronix.Utility.Data;

namespace Lorvinix.Mobile
{
	public class LocalDeviceDataConnectorProviderFactory : DeviceDataConnectorProviderFactory
	{
		protected override IConnectorProviderFactory CreateConnectorProviderFactory()
		{
			return ConnectorProviderFactory.CreateLocalStorageDatabaseFactory("Device");
		}
	}
}
