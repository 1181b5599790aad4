/*
 * Abstract DataConnectorProviderFactory subtype that adds only a protected constructor.
 */
namespace Lorvinix.Mobile
{
	public abstract class UserDataConnectorProviderFactory : DataConnectorProviderFactory
	{
		protected UserDataConnectorProviderFactory()
		{
		}
	}
}
