/*
 * Adds no members; LocalDeviceDataConnectorProviderFactory derives from it.
 */
namespace Lorvinix.Mobile
{
	public abstract class DeviceDataConnectorProviderFactory : DataConnectorProviderFactory
	{
	}
}
