/*
 * Wraps a factory in a SubpathConnectorProviderFactory that carries the given path, as an
 * extension method.
 */
using Libronix.Utility.Data;

namespace Lorvinix.Mobile
{
	public static class ConnectorProviderFactoryUtility
	{
		public static IConnectorProviderFactory WithSubpath(this IConnectorProviderFactory factory, string path)
		{
			return new SubpathConnectorProviderFactory(factory, path);
		}
	}
}
