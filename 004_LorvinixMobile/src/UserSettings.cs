/*
 * Key-value settings store named "UserSettings" that is built on the given connector provider
 * factory.
 */
namespace Lorvinix.Mobile
{
	using Libronix.Utility.Data;

	public sealed class UserSettings : KeyValueSettings
	{
		public UserSettings(IConnectorProviderFactory connectorProviderFactory)
			: base(connectorProviderFactory, "UserSettings")
		{
		}
	}
}
