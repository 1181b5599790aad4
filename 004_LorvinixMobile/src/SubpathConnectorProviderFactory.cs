/*
 * Wraps another factory so that each path it serves sits under a fixed relative subfolder. The
 * database callbacks pass through unchanged.
 */
namespace Lorvinix.Mobile
{
	using System;
	using System.Data;
	using System.IO;
	using Libronix.Utility.Data;

	internal class SubpathConnectorProviderFactory : IConnectorProviderFactory
	{
		private readonly IConnectorProviderFactory m_factory;
		private readonly string m_relativePath;

		public SubpathConnectorProviderFactory(IConnectorProviderFactory factory, string relativePath)
		{
			m_factory = factory;
			m_relativePath = relativePath;
		}

		public string BasePath { get { return Path.Combine(m_factory.BasePath, m_relativePath); } }

		public IConnectorProvider GetProviderForPath(
			string relativePath,
			Func<string, IDbConnection> createConnection,
			Func<IConnector, bool> validateDatabase,
			Action<IConnector> createDatabase,
			Func<string, bool> isDatabaseCorrupt)
		{
			// For example, "Notes.db" under "Users" reaches the inner factory as "Users/Notes.db".
			// Path.Combine drops the subfolder if relativePath is rooted.
			return m_factory.GetProviderForPath(
				Path.Combine(m_relativePath, relativePath),
				createConnection,
				validateDatabase,
				createDatabase,
				isDatabaseCorrupt);
		}
	}
}
