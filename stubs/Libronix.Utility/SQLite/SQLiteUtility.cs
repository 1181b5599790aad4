// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using System.Data;

namespace Libronix.Utility.SQLite
{
	public static class SQLiteUtility
	{
		/// <summary>
		/// The connectors of this library open their database files through the SQLite API themselves, so
		/// there is no ADO.NET connection to give.
		/// </summary>
		public static IDbConnection CreateDefaultConnection(string path)
		{
			throw new NotSupportedException("Connectors open " + path + " themselves; no ADO.NET connection is made.");
		}

		/// <summary>
		/// True when the file cannot be opened as a SQLite database or fails SQLite's quick check.
		/// </summary>
		public static bool IsDatabaseCorrupt(string path)
		{
			try
			{
				using (var connector = new SQLiteFileConnector(path))
					return connector.ExecuteScalar<string>("pragma quick_check") != "ok";
			}
			catch (System.Data.Common.DbException)
			{
				return true;
			}
		}
	}
}
