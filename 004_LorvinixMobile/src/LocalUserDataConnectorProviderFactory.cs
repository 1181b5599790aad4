/*
 * Supplies the inner factory for user data: local-file databases under the application support
 * path's "User" folder.
 */
using Libronix.Utility.Data;

namespace Lorvinix.Mobile
{
	public class LocalUserDataConnectorProviderFactory : UserDataConnectorProviderFactory
	{
		protected override IConnectorProviderFactory CreateConnectorProviderFactory()
		{
			return ConnectorProviderFactory.CreateLocalStorageDatabaseFactory("User");
		}
	}
}
