/*
 * Creates database providers either as local files under the platform's application support folder
 * or in memory, depending on which static method built the instance. Each instance holds one
 * creation delegate. GetProviderForPath forwards its arguments to that delegate and logs how long
 * the call took. BasePath is the root folder for file-backed instances and null for in-memory
 * ones.
 */
using Libronix.Utility;
using Libronix.Utility.Data;
using Libronix.Utility.Logging;
using System;
using System.Data;
using System.IO;
using Logger = Libronix.Utility.Logging.Logger;

namespace Lorvinix.Mobile
{
	public sealed class ConnectorProviderFactory : IConnectorProviderFactory
	{
		public static string ApplicationSupportPath => PlatformServices.Instance.ApplicationSupportPath;

		public static ConnectorProviderFactory CreateLocalStorageDatabaseFactory(string relativePath)
		{
			if (relativePath == null)
				throw new ArgumentNullException(nameof(relativePath));
			// The file path is the support folder, then relativePath, then the per-database sub
			// path; e.g. "User" and "Settings.db" give <support>/User/Settings.db.
			return new ConnectorProviderFactory((strSubPath, fnCreateConnection, fnValidateDatabase, fnCreateDatabase, fnIsDatabaseCorrupt) =>
				PlatformServices.Instance.CreateLocalFileDatabase(Path.Combine(ApplicationSupportPath, relativePath, strSubPath),
				new LocalFileDatabaseSettings(fnCreateConnection, fnValidateDatabase, fnCreateDatabase, fnIsDatabaseCorrupt)), relativePath);
		}

		public static ConnectorProviderFactory CreateInMemoryDatabaseFactory()
		{
			// The path, validation and corruption callbacks are ignored; only the connection and
			// creation callbacks reach the in-memory database.
			return new ConnectorProviderFactory((strPath, fnCreateConnection, fnValidateDatabase, fnCreateDatabase, fnIsDatabaseCorrupt) =>
				new InMemoryDatabase(fnCreateConnection, fnCreateDatabase), null);
		}

		public IConnectorProvider GetProviderForPath(string relativePath, Func<string, IDbConnection> createConnection, Func<IConnector, bool> validateDatabase,
			Action<IConnector> createDatabase, Func<string, bool> isDatabaseCorrupt)
		{
			using (LogUtility.TimedDebug(Log, "GetProviderForPath: {0}", relativePath))
				return m_fnCreateProvider(relativePath, createConnection, validateDatabase, createDatabase, isDatabaseCorrupt);
		}

		public string BasePath => m_basePath;

		ConnectorProviderFactory(Func<string, Func<string, IDbConnection>, Func<IConnector, bool>, Action<IConnector>, Func<string, bool>, IConnectorProvider> fnCreateProvider, string relativePath)
		{
			m_fnCreateProvider = fnCreateProvider;
			m_basePath = relativePath == null ? null : Path.Combine(ApplicationSupportPath, relativePath);
		}

		readonly Func<string, Func<string, IDbConnection>, Func<IConnector, bool>, Action<IConnector>, Func<string, bool>, IConnectorProvider> m_fnCreateProvider;
		readonly string m_basePath;

		static readonly Logger Log = LogManager.GetLogger(nameof(ConnectorProviderFactory));
	}
}
