// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using System.Data;

namespace Libronix.Utility.Data
{
	/// <summary>
	/// A connection to one database. Parameters are given as alternating names and values ("@" optional).
	/// </summary>
	public interface IConnector : IDisposable
	{
		Scope OpenConnection();
		Scope BeginTransaction();
		Scope BeginTransaction(IsolationLevel isolationLevel);
		void CommitTransaction();
		int ExecuteNonQuery(string text, params object[] parameterNamesAndValues);
		IDataReader ExecuteReader(string text, params object[] parameterNamesAndValues);
		T ExecuteScalar<T>(string text, params object[] parameterNamesAndValues);
		IDbCommand CreateCommand(string text, params object[] parameterNamesAndValues);
		IDbConnection Connection { get; }
		IDbTransaction Transaction { get; }
	}

	/// <summary>
	/// Makes connectors to one database.
	/// </summary>
	public interface IConnectorProvider : IDisposable
	{
		IConnector CreateConnector();
	}

	/// <summary>
	/// Makes connector providers for databases at paths relative to BasePath.
	/// </summary>
	public interface IConnectorProviderFactory
	{
		string BasePath { get; }

		IConnectorProvider GetProviderForPath(string relativePath, Func<string, IDbConnection> createConnection, Func<IConnector, bool> validateDatabase,
			Action<IConnector> createDatabase, Func<string, bool> isDatabaseCorrupt);
	}

	/// <summary>
	/// The database's schema is newer than the code, or cannot be upgraded.
	/// </summary>
	public class DatabaseVersionException : Exception
	{
		public DatabaseVersionException(string message)
			: base(message)
		{
		}
	}
}
