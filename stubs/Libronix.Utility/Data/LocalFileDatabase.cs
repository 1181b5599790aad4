// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using System.Data;
using System.IO;
using Libronix.Utility.SQLite;

namespace Libronix.Utility.Data
{
	/// <summary>
	/// A SQLite database in a file. A missing (or corrupt) file is created with the settings' CreateDatabase;
	/// an existing one is checked with ValidateDatabase, and made anew if that returns false.
	/// </summary>
	public class LocalFileDatabase : IConnectorProvider
	{
		public LocalFileDatabase(string path, LocalFileDatabaseSettings settings)
		{
			m_path = path;
			var directory = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(directory);

			if (File.Exists(path) && settings.IsDatabaseCorrupt != null && settings.IsDatabaseCorrupt(path))
				File.Delete(path);

			if (File.Exists(path))
			{
				bool isValid;
				using (var connector = CreateConnector())
					isValid = settings.ValidateDatabase(connector);
				if (isValid)
					return;
				File.Delete(path);
			}

			try
			{
				using (var connector = CreateConnector())
					settings.CreateDatabase(connector);
			}
			catch
			{
				FileUtility.TryDelete(path);
				throw;
			}
		}

		public IConnector CreateConnector()
		{
			return new SQLiteFileConnector(m_path);
		}

		public void Dispose()
		{
		}

		readonly string m_path;
	}

	public sealed class LocalFileDatabaseSettings
	{
		public LocalFileDatabaseSettings(Func<string, IDbConnection> createConnection, Func<IConnector, bool> validateDatabase,
			Action<IConnector> createDatabase, Func<string, bool> isDatabaseCorrupt = null)
		{
			CreateConnection = createConnection;
			ValidateDatabase = validateDatabase;
			CreateDatabase = createDatabase;
			IsDatabaseCorrupt = isDatabaseCorrupt;
		}

		public Func<string, IDbConnection> CreateConnection { get; }

		public Func<IConnector, bool> ValidateDatabase { get; }

		public Action<IConnector> CreateDatabase { get; }

		public Func<string, bool> IsDatabaseCorrupt { get; }
	}

	public static class LocalFileDatabaseUtility
	{
		/// <summary>
		/// Brings the schema to <paramref name="currentSchemaVersion"/> one upgrade at a time. Throws
		/// DatabaseVersionException when the schema is newer or an upgrade fails.
		/// </summary>
		public static bool UpgradeDatabase(this IConnector connector, int currentSchemaVersion, Func<IConnector, int> getSchemaVersion,
			Func<IConnector, int, bool> upgradeDatabase)
		{
			var version = getSchemaVersion(connector);
			while (version != currentSchemaVersion)
			{
				if (version > currentSchemaVersion)
					throw new DatabaseVersionException("Schema version {0} is newer than {1}.".FormatInvariant(version, currentSchemaVersion));
				if (!upgradeDatabase(connector, version))
					throw new DatabaseVersionException("Schema version {0} cannot be upgraded to {1}.".FormatInvariant(version, currentSchemaVersion));
				var upgradedVersion = getSchemaVersion(connector);
				if (upgradedVersion <= version)
					throw new DatabaseVersionException("Upgrading schema version {0} did not change it.".FormatInvariant(version));
				version = upgradedVersion;
			}
			return true;
		}
	}

	/// <summary>
	/// A SQLite database in memory, made with <c>createDatabase</c> and kept until disposed.
	/// </summary>
	public class InMemoryDatabase : IConnectorProvider
	{
		public InMemoryDatabase(Func<string, IDbConnection> createConnection, Action<IConnector> createDatabase)
		{
			m_db = SQLiteFileConnector.Open(":memory:");
			using (var connector = CreateConnector())
				createDatabase(connector);
		}

		public IConnector CreateConnector()
		{
			return new SQLiteFileConnector(m_db);
		}

		public void Dispose()
		{
			DisposableUtility.Dispose(ref m_db);
		}

		SQLitePCL.sqlite3 m_db;
	}
}
