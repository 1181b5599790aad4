// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using Libronix.Utility.Data;
using SQLitePCL;

namespace Libronix.Utility.SQLite
{
	/// <summary>
	/// IConnector over the raw SQLite API: a file opened on first use and closed when the last
	/// OpenConnection scope ends (or on Dispose), or a handle shared with its owner.
	/// </summary>
	internal sealed class SQLiteFileConnector : IConnector
	{
		static SQLiteFileConnector()
		{
			Batteries_V2.Init();
		}

		public SQLiteFileConnector(string path)
		{
			m_path = path;
		}

		public SQLiteFileConnector(sqlite3 sharedDb)
		{
			m_db = sharedDb;
		}

		public static sqlite3 Open(string path)
		{
			if (raw.sqlite3_open(path, out var db) != raw.SQLITE_OK)
			{
				var message = raw.sqlite3_errmsg(db).utf8_to_string();
				db.Dispose();
				throw new SQLiteDatabaseException("Cannot open {0}: {1}".FormatInvariant(path, message));
			}
			return db;
		}

		public Scope OpenConnection()
		{
			EnsureOpen();
			m_openCount++;
			return Scope.Create(() =>
			{
				if (--m_openCount == 0 && m_path != null && !m_inTransaction)
					DisposableUtility.Dispose(ref m_db);
			});
		}

		public Scope BeginTransaction() => BeginTransaction(IsolationLevel.Serializable);

		public Scope BeginTransaction(IsolationLevel isolationLevel)
		{
			if (m_inTransaction)
				throw new InvalidOperationException("A transaction is already open.");
			ExecuteNonQuery("begin");
			m_inTransaction = true;
			return Scope.Create(() =>
			{
				if (m_inTransaction)
				{
					m_inTransaction = false;
					ExecuteNonQuery("rollback");
				}
			});
		}

		public void CommitTransaction()
		{
			ExecuteNonQuery("commit");
			m_inTransaction = false;
		}

		public int ExecuteNonQuery(string text, params object[] parameterNamesAndValues)
		{
			EnsureOpen();
			var before = raw.sqlite3_total_changes(m_db);
			Execute(text, parameterNamesAndValues, null);
			return raw.sqlite3_total_changes(m_db) - before;
		}

		public T ExecuteScalar<T>(string text, params object[] parameterNamesAndValues)
		{
			var rows = new List<object[]>();
			Execute(text, parameterNamesAndValues, (names, row) =>
			{
				if (row != null)
					rows.Add(row);
			});
			return DataReaderUtility.ConvertValue<T>(rows.Count == 0 ? null : rows[0][0]);
		}

		public IDataReader ExecuteReader(string text, params object[] parameterNamesAndValues)
		{
			var tables = new List<DataTable>();
			Execute(text, parameterNamesAndValues, (names, row) =>
			{
				if (names != null)
				{
					tables.Add(new DataTable());
					foreach (var name in names)
						tables[tables.Count - 1].Columns.Add(name, typeof(object));
				}
				if (row != null)
					tables[tables.Count - 1].Rows.Add(row);
			});
			return new DataTableReader(tables.Count == 0 ? new[] { new DataTable() } : tables.ToArray());
		}

		public IDbCommand CreateCommand(string text, params object[] parameterNamesAndValues) => throw new NotSupportedException("This connector runs SQL itself; it has no ADO.NET command.");

		public IDbConnection Connection => throw new NotSupportedException("This connector has no ADO.NET connection.");

		public IDbTransaction Transaction => throw new NotSupportedException("This connector has no ADO.NET transaction.");

		public void Dispose()
		{
			if (m_path != null)
				DisposableUtility.Dispose(ref m_db);
		}

		private void EnsureOpen()
		{
			if (m_db == null)
				m_db = Open(m_path);
		}

		/// <summary>
		/// Runs each statement of the text. For a statement with columns, onRow gets the column names
		/// once (with a null row) and then each row.
		/// </summary>
		private void Execute(string text, object[] parameterNamesAndValues, Action<string[], object[]> onRow)
		{
			EnsureOpen();
			var remaining = text;
			while (!string.IsNullOrWhiteSpace(remaining))
			{
				Check(raw.sqlite3_prepare_v2(m_db, remaining, out var stmt, out remaining));
				using (stmt)
				{
					// Text holding only a comment gives no statement.
					if (stmt == null || stmt.IsInvalid)
						continue;
					Bind(stmt, parameterNamesAndValues);
					var columnCount = raw.sqlite3_column_count(stmt);
					if (columnCount != 0 && onRow != null)
					{
						var names = new string[columnCount];
						for (int index = 0; index < columnCount; index++)
							names[index] = raw.sqlite3_column_name(stmt, index).utf8_to_string();
						onRow(names, null);
					}
					int result;
					while ((result = raw.sqlite3_step(stmt)) == raw.SQLITE_ROW)
					{
						if (onRow == null)
							continue;
						var row = new object[columnCount];
						for (int index = 0; index < columnCount; index++)
							row[index] = GetColumn(stmt, index);
						onRow(null, row);
					}
					if (result != raw.SQLITE_DONE)
						Check(result);
				}
			}
		}

		private static void Bind(sqlite3_stmt stmt, object[] parameterNamesAndValues)
		{
			for (int index = 0; index + 1 < parameterNamesAndValues.Length; index += 2)
			{
				var name = (string) parameterNamesAndValues[index];
				if (name[0] != '@' && name[0] != ':' && name[0] != '$')
					name = "@" + name;
				var position = raw.sqlite3_bind_parameter_index(stmt, name);
				if (position == 0)
					continue;
				switch (parameterNamesAndValues[index + 1])
				{
				case null:
				case DBNull _:
					raw.sqlite3_bind_null(stmt, position);
					break;
				case string value:
					raw.sqlite3_bind_text(stmt, position, value);
					break;
				case byte[] value:
					raw.sqlite3_bind_blob(stmt, position, value);
					break;
				case bool value:
					raw.sqlite3_bind_int64(stmt, position, value ? 1 : 0);
					break;
				case double value:
					raw.sqlite3_bind_double(stmt, position, value);
					break;
				case float value:
					raw.sqlite3_bind_double(stmt, position, value);
					break;
				case decimal value:
					raw.sqlite3_bind_double(stmt, position, (double) value);
					break;
				case IConvertible value when value is Enum || value.GetTypeCode() >= TypeCode.SByte && value.GetTypeCode() <= TypeCode.UInt64:
					raw.sqlite3_bind_int64(stmt, position, value.ToInt64(CultureInfo.InvariantCulture));
					break;
				case IFormattable value:
					raw.sqlite3_bind_text(stmt, position, value.ToString(null, CultureInfo.InvariantCulture));
					break;
				case object value:
					raw.sqlite3_bind_text(stmt, position, value.ToString());
					break;
				}
			}
		}

		private static object GetColumn(sqlite3_stmt stmt, int index)
		{
			switch (raw.sqlite3_column_type(stmt, index))
			{
			case raw.SQLITE_INTEGER:
				return raw.sqlite3_column_int64(stmt, index);
			case raw.SQLITE_FLOAT:
				return raw.sqlite3_column_double(stmt, index);
			case raw.SQLITE_TEXT:
				return raw.sqlite3_column_text(stmt, index).utf8_to_string();
			case raw.SQLITE_BLOB:
				return raw.sqlite3_column_blob(stmt, index).ToArray();
			default:
				return DBNull.Value;
			}
		}

		private void Check(int result)
		{
			if (result != raw.SQLITE_OK)
				throw new SQLiteDatabaseException("SQLite error {0}: {1}".FormatInvariant(result, raw.sqlite3_errmsg(m_db).utf8_to_string()));
		}

		readonly string m_path;
		sqlite3 m_db;
		int m_openCount;
		bool m_inTransaction;
	}

	internal sealed class SQLiteDatabaseException : DbException
	{
		public SQLiteDatabaseException(string message)
			: base(message)
		{
		}
	}
}
