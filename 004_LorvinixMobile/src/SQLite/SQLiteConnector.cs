/*
 * Implements the connector abstraction over raw SQLitePCL calls. SQLiteConnectorProviderFactory
 * places database paths under a base folder. SQLiteConnectorProvider validates or creates the
 * database file when it is constructed, then hands out a new SQLiteConnector for each
 * CreateConnector call. A connector opens its native handle in OpenConnection and counts open
 * scopes, and every execute and transaction method uses that handle, so they belong inside an open
 * scope. SQL text is split lazily into prepared statements by PrepareStatement, and
 * SQLiteConnectorUtility binds a flat name/value array to each statement. SQLiteDataReader walks
 * those statements and treats each one as a result set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using Libronix.Utility;
using Libronix.Utility.Data;
using SQLitePCL;

namespace Lorvinix.Mobile.SQLite
{
	public sealed class SQLiteConnector : IConnector
	{
		private readonly string m_path;
		private sqlite3 m_db;
		/// <summary>
		/// Counts the scopes from OpenConnection that have not yet been disposed.
		/// </summary>
		private int m_openRefCount;
		/// <summary>
		/// Only one transaction level is tracked. It is set by BeginTransaction and cleared by a
		/// commit or by the scope's rollback.
		/// </summary>
		private bool m_inTransaction;

		static SQLiteConnector()
		{
			// Runs once per process, before any raw call, to set up the bundled native SQLite
			// provider.
			Batteries_V2.Init();
		}

		internal SQLiteConnector(string path)
		{
			m_path = path;
			// The parent folder is created up front, because sqlite3_open creates the file but not
			// missing folders. The file itself is not opened here.
			Lorvinix.Mobile.IO.Directory.CreateDirectory(Path.GetDirectoryName(path));
		}

		/// <summary>
		/// The first call opens the handle, and later calls share it. For example, opening twice
		/// gives a count of 2; disposing one scope leaves 1 and the handle stays; disposing the
		/// other reaches 0 and disposes the handle.
		/// </summary>
		public Libronix.Utility.Scope OpenConnection()
		{
			if (m_db == null)
			{
				var rc = raw.sqlite3_open(m_path, out m_db);
				VerifyOk(rc);
			}
			m_openRefCount += 1;
			return Libronix.Utility.Scope.Create(() =>
			{
				m_openRefCount -= 1;
				if (m_openRefCount == 0)
					DisposableUtility.Dispose(ref m_db);
			});
		}

		public Libronix.Utility.Scope BeginTransaction()
		{
			// Nested transactions are rejected with NotSupportedException.
			if (m_inTransaction)
				throw new NotSupportedException();
			var rc = raw.sqlite3_exec(m_db, "begin transaction");
			VerifyOk(rc);
			m_inTransaction = true;

			// Disposing the scope rolls back unless CommitTransaction cleared the flag first, so
			// commit must be called inside the using block.
			return Libronix.Utility.Scope.Create(() =>
			{
				if (m_inTransaction)
				{
					m_inTransaction = false;
					VerifyOk(raw.sqlite3_exec(m_db, "rollback transaction"));
				}
			});
		}

		public Libronix.Utility.Scope BeginTransaction(IsolationLevel isolationLevel)
		{
			throw new NotImplementedException();
		}

		public void CommitTransaction()
		{
			var rc = raw.sqlite3_exec(m_db, "commit transaction");
			VerifyOk(rc);
			// The flag is cleared only after a successful commit. If the commit throws, the
			// scope's dispose still attempts a rollback.
			m_inTransaction = false;
		}

		public IDbCommand CreateCommand(string text, params object[] parameterNamesAndValues)
		{
			throw new NotImplementedException();
		}

		public int ExecuteNonQuery(string text, params object[] parameterNamesAndValues)
		{
			int rc;
			// Without parameters, sqlite3_exec runs the whole text in one call. sqlite3_changes
			// then reports only the rows changed by the most recent statement.
			if (parameterNamesAndValues.IsNullOrEmpty())
			{
				rc = raw.sqlite3_exec(m_db, text);
				VerifyOk(rc);
				return raw.sqlite3_changes(m_db);
			}

			var recordsAffected = 0;
			// With parameters, each statement is prepared, bound with the same array and stepped
			// separately, and the change counts are summed. For example, two updates touching 2
			// and 3 rows give 5.
			foreach (var stmt in PrepareStatement(text))
			{
				using (stmt)
				{
					SQLiteConnectorUtility.BindParameters(m_db, stmt, parameterNamesAndValues);

					// Any rows produced are discarded. Stepping continues until the statement
					// stops returning rows, and anything other than DONE throws.
					do
					{
						rc = raw.sqlite3_step(stmt);
					} while (rc == raw.SQLITE_ROW);
					VerifyDone(rc);
					recordsAffected += raw.sqlite3_changes(m_db);
				}
			}

			return recordsAffected;
		}

		public IDataReader ExecuteReader(string text, params object[] parameterNamesAndValues)
		{
			// Statements are prepared lazily as the reader advances, so only the first is compiled
			// here.
			return new SQLiteDataReader(m_db, PrepareStatement(text), parameterNamesAndValues);
		}

		/// <summary>
		/// Returns column 0 of the first row from the first statement that yields a row, converted
		/// by GetColumn. No row at all, or SQL NULL, gives default(T).
		/// </summary>
		public T ExecuteScalar<T>(string text, params object[] parameterNamesAndValues)
		{
			T value = default(T);
			foreach (var stmt in PrepareStatement(text))
			{
				using (stmt)
				{
					if (parameterNamesAndValues != null)
						SQLiteConnectorUtility.BindParameters(m_db, stmt, parameterNamesAndValues);

					var rc = raw.sqlite3_step(stmt);
					if (rc == raw.SQLITE_ROW)
					{
						var type = raw.sqlite3_column_type(stmt, 0);
						if (type != raw.SQLITE_NULL)
						{
							value = (T)SQLiteConnectorUtility.GetColumn(stmt, 0, typeof(T));
						}
						// Leaving the loop here disposes this statement and the enumerator, so any
						// remaining SQL text is never prepared.
						break;
					}
					else
					{
						// A statement that returns no rows must finish with DONE, and then the
						// next statement is tried.
						VerifyDone(rc);
					}
				}
			}

			return value;
		}

		public void Dispose()
		{
			DisposableUtility.Dispose(ref m_db);
		}

		private void VerifyOk(int rc)
		{
			// The error message is read from the handle's current error state, so this check must
			// run right after the failing call.
			if (rc != raw.SQLITE_OK)
				throw new SQLiteConnectorException(raw.sqlite3_errmsg(m_db).utf8_to_string(), rc);
		}

		private void VerifyDone(int rc)
		{
			if (rc != raw.SQLITE_DONE)
				throw new SQLiteConnectorException(raw.sqlite3_errmsg(m_db).utf8_to_string(), rc);
		}

		/// <summary>
		/// Each sqlite3_prepare_v2 call compiles the first statement and returns the unparsed tail
		/// in text. The loop stops when the tail is blank. For example, "select 1; select 2" yields
		/// "select 1;", then "select 2", then stops. The caller owns and disposes each yielded
		/// statement.
		/// </summary>
		private IEnumerable<sqlite3_stmt> PrepareStatement(string text)
		{
			while (!string.IsNullOrWhiteSpace(text))
			{
				text = text.Trim();
				sqlite3_stmt stmt;
				var rc = raw.sqlite3_prepare_v2(m_db, text, out stmt, out text);
				VerifyOk(rc);
				yield return stmt;
			}
		}

		public IDbConnection Connection { get { throw new NotImplementedException(); } }
		public IDbTransaction Transaction { get { throw new NotImplementedException(); } }
	}

	public sealed class SQLiteConnectorProviderFactory : IConnectorProviderFactory
	{
		private readonly string m_basePath;

		/// <summary>
		/// Null throws ArgumentNullException. Path.Combine returns a rooted path unchanged, and
		/// joins a relative one onto ApplicationSupportPath.
		/// </summary>
		public static SQLiteConnectorProviderFactory CreateLocalStorageDatabaseFactory(string path)
		{
			if (path == null) throw new ArgumentNullException("path");
			var basePath = Path.Combine(PlatformServices.Instance.ApplicationSupportPath, path);
			return new SQLiteConnectorProviderFactory(basePath);
		}

		public string BasePath { get { return m_basePath; } }

		public IConnectorProvider GetProviderForPath(string relativePath,
			Func<string, IDbConnection> createConnection,
			Func<IConnector, bool> validateDatabase,
			Action<IConnector> createDatabase,
			Func<string, bool> isDatabaseCorrupt)
		{
			return new SQLiteConnectorProvider(Path.Combine(m_basePath, relativePath), validateDatabase, createDatabase);
		}

		/// <summary>
		/// A database that fails validation is dropped, and dropHandler creates it again.
		/// </summary>
		public IConnectorProvider GetProviderForPath(string relativePath, Func<IConnector, bool> validationFailureHandler, Action<IConnector> dropHandler)
		{
			var path = Path.Combine(m_basePath, relativePath);
			// Construction throws InvalidOperationException when validation fails. The file is
			// then deleted and construction runs again, taking the create path if the delete
			// succeeded. A second failure propagates. DatabaseVersionException is rethrown
			// unchanged, so it is not retried.
			try
			{
				return new SQLiteConnectorProvider(path, validationFailureHandler, dropHandler);
			}
			catch (InvalidOperationException)
			{
				IO.File.TryDelete(path);
				return new SQLiteConnectorProvider(path, validationFailureHandler, dropHandler);
			}
		}

		/// <summary>
		/// Instances are made only through CreateLocalStorageDatabaseFactory.
		/// </summary>
		private SQLiteConnectorProviderFactory(string basePath)
		{
			m_basePath = basePath;
		}
	}

	public sealed class SQLiteConnectorProvider : IConnectorProvider
	{
		private static readonly Libronix.Utility.Logging.Logger Log = Libronix.Utility.Logging.LogManager.GetLogger(typeof(SQLiteConnectorProvider).Name);

		private readonly string m_path;

		/// <summary>
		/// Validation or creation happens at once, so every database error surfaces from the
		/// constructor.
		/// </summary>
		public SQLiteConnectorProvider(string path, Func<IConnector, bool> validateDatabase, Action<IConnector> createDatabase)
		{
			m_path = path;

			var dbExists = IO.File.Exists(m_path);
			if (dbExists)
				VerifyExistingDatabase(m_path, validateDatabase);
			else
				CreateDatabase(m_path, createDatabase, validateDatabase);
		}

		public IConnector CreateConnector()
		{
			return new SQLiteConnector(m_path);
		}

		private void CreateDatabase(string path, Action<IConnector> createDatabase, Func<IConnector, bool> validateDatabase)
		{
			// The database is built under a temporary name. If createDatabase throws, Move is
			// never reached and no file appears at the final path.
			var tempPath = path + ".create";
			// A leftover temporary file from an earlier attempt is removed first. A failed delete
			// is only logged.
			if (!IO.File.TryDelete(tempPath))
				Log.Warn("Deleting file '{0}' failed.", tempPath);

			Log.Info("Creating temporary database at {0}", tempPath);
			using (var connector = new SQLiteConnector(tempPath))
			using (connector.OpenConnection())
			{
				createDatabase(connector);
			}

			Log.Info("Moving temp database to {0}", path);
			// File.Move throws if the destination already exists. The temporary file and its
			// "-journal" rollback file are then cleared.
			IO.File.Move(tempPath, path);
			IO.File.TryDelete(tempPath);
			IO.File.TryDelete(tempPath + "-journal");

			// A freshly created database goes through the same validation as an existing one.
			VerifyExistingDatabase(path, validateDatabase);
		}

		private void VerifyExistingDatabase(string path, Func<IConnector, bool> validateDatabase)
		{
			using (var connector = new SQLiteConnector(path))
			using (connector.OpenConnection())
			{
				try
				{
					// A false result becomes InvalidOperationException. Any DbException, including
					// SQLiteConnectorException, is logged and wrapped the same way.
					// DatabaseVersionException is logged and rethrown as is, and other exceptions
					// pass through untouched.
					if (!validateDatabase(connector))
						throw new InvalidOperationException("Invalid database: " + path);
				}
				catch (DbException e)
				{
					Log.Error("Error opening database at '{0}'.\n{1}", path, e);
					throw new InvalidOperationException("Invalid database: " + path, e);
				}
				catch (DatabaseVersionException e)
				{
					Log.Error("Error opening database at '{0}'.\n{1}", path, e);
					throw;
				}
			}
		}

		#region Disposable Support

		/// <summary>
		/// The provider holds only a path, so there is nothing to release.
		/// </summary>
		public void Dispose()
		{
		}

		#endregion
	}

	public sealed class SQLiteConnectorException : DbException
	{
		/// <summary>
		/// errorCode carries the SQLite result code that failed.
		/// </summary>
		public SQLiteConnectorException(string message, int errorCode)
			: base(message, errorCode)
		{
		}
	}

	static class SQLiteConnectorUtility
	{
		internal static void BindParameters(sqlite3 db, sqlite3_stmt stmt, object[] parameterNamesAndValues)
		{
			for (var i = 0; i < parameterNamesAndValues.Length; i += 2)
			{
				var name = (string)parameterNamesAndValues[i];
				if (name[0] != '@')
					name = "@" + name;
				var index = raw.sqlite3_bind_parameter_index(stmt, name);
				if (index != 0)
				{
					int rc;
					var val = parameterNamesAndValues[i + 1];
					if (val != null)
					{
						var t = val.GetType();
						t = Nullable.GetUnderlyingType(t) ?? t;
						// Values map to SQLite types: 32-bit-or-smaller integers and bool bind as
						// int, long and ulong as int64, float and double as double, byte[] as
						// blob. Any other type, short included, throws NotSupportedException.
						// Out-of-range values such as a uint of 3000000000 make Convert throw
						// OverflowException.
						if (t == typeof(string)) rc = raw.sqlite3_bind_text(stmt, index, (string)val);
						else if (t == typeof(int) || t == typeof(bool) || t == typeof(byte) || t == typeof(ushort) || t == typeof(uint) || t == typeof(sbyte)) rc = raw.sqlite3_bind_int(stmt, index, Convert.ToInt32(val));
						else if (t == typeof(long) || t == typeof(ulong)) rc = raw.sqlite3_bind_int64(stmt, index, Convert.ToInt64(val));
						else if (t == typeof(float) || t == typeof(double)) rc = raw.sqlite3_bind_double(stmt, index, Convert.ToDouble(val));
						else if (t == typeof(Byte[])) rc = raw.sqlite3_bind_blob(stmt, index, (Byte[])val);
						else throw new NotSupportedException();
					}
					else
					{
						// A null value binds SQL NULL.
						rc = raw.sqlite3_bind_null(stmt, index);
					}
					if (rc != raw.SQLITE_OK)
						throw new SQLiteConnectorException(raw.sqlite3_errmsg(db).utf8_to_string(), rc);
				}
			}
		}

		/// <summary>
		/// string and byte[] are handled before the Nullable type is unwrapped. Numeric values are
		/// read as int, double or int64 and converted with Convert.ChangeType, so an integer column
		/// holding 1 read as bool gives true.
		/// </summary>
		internal static object GetColumn(sqlite3_stmt stmt, int index, Type t)
		{
			if (t == typeof(String)) return raw.sqlite3_column_text(stmt, index).utf8_to_string();
			else if (t == typeof(byte[])) return raw.sqlite3_column_blob(stmt, index).ToArray();
			else
			{
				t = Nullable.GetUnderlyingType(t) ?? t;
				if (t == typeof(int) || t == typeof(bool) || t == typeof(byte) || t == typeof(ushort) || t == typeof(uint) || t == typeof(sbyte)) return Convert.ChangeType(raw.sqlite3_column_int(stmt, index), t);
				else if (t == typeof(float) || t == typeof(double)) return Convert.ChangeType(raw.sqlite3_column_double(stmt, index), t);
				else if (t == typeof(long) || t == typeof(ulong)) return Convert.ChangeType(raw.sqlite3_column_int64(stmt, index), t);
				else throw new NotSupportedException();
			}
		}
	}

	/// <summary>
	/// Reads rows from one prepared statement at a time. Read steps the current statement, and
	/// NextResult moves on to the next statement in the SQL text.
	/// </summary>
	public sealed class SQLiteDataReader : IDataReader
	{
		private sqlite3 m_db;
		private IEnumerator<sqlite3_stmt> m_statements;
		private object[] m_parameterNamesAndValues;

		internal SQLiteDataReader(
			sqlite3 db,
			IEnumerable<sqlite3_stmt> stmts,
			object[] parameterNamesAndValues
			)
		{
			m_db = db;
			m_statements = stmts.GetEnumerator();
			m_parameterNamesAndValues = parameterNamesAndValues;

			// The first statement is prepared and bound here, so errors in the SQL show up when
			// the reader is constructed.
			if (m_statements.MoveNext() && m_parameterNamesAndValues != null)
				SQLiteConnectorUtility.BindParameters(m_db, m_statements.Current, m_parameterNamesAndValues);
		}

		public void Close()
		{
			m_db = null;
			// Only the current statement is disposed. Statements after it in the text are never
			// prepared, because the enumerator is abandoned.
			m_statements?.Current.Dispose();
			m_statements = null;
			m_parameterNamesAndValues = null;
		}

		public DataTable GetSchemaTable()
		{
			throw new NotImplementedException();
		}

		public bool NextResult()
		{
			// The current statement is disposed before moving on. MoveNext prepares the next one,
			// so a SQL error there throws from this call, and the same parameters are then bound
			// again.
			m_statements.Current.Dispose();
			if (!m_statements.MoveNext())
				return false;
			if (m_parameterNamesAndValues != null)
				SQLiteConnectorUtility.BindParameters(m_db, m_statements.Current, m_parameterNamesAndValues);
			return true;
		}

		public bool Read()
		{
			// ROW returns true and DONE returns false. Any other result code throws with the
			// connection's error message.
			var rc = raw.sqlite3_step(m_statements.Current);
			if (rc == raw.SQLITE_ROW)
				return true;
			if (rc == raw.SQLITE_DONE)
				return false;
			throw new SQLiteConnectorException(raw.sqlite3_errmsg(m_db).utf8_to_string(), rc);
		}

		public int Depth { get { throw new NotImplementedException(); } }
		public bool IsClosed { get { return m_db == null; } }
		public int RecordsAffected { get { throw new NotImplementedException(); } }

		public bool GetBoolean(int i)
		{
			return Convert.ToBoolean(raw.sqlite3_column_int(m_statements.Current, i));
		}

		public byte GetByte(int i)
		{
			return Convert.ToByte(raw.sqlite3_column_int(m_statements.Current, i));
		}

		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
		{
			// The whole blob is copied into a managed array first. The return value is min(length,
			// blob size), for example 4 for a 10-byte blob with length 4. Array.Copy throws if
			// fieldOffset plus length runs past the blob.
			var blob = raw.sqlite3_column_blob(m_statements.Current, i).ToArray();
			Array.Copy(blob, (int)fieldOffset, buffer, bufferoffset, length);
			return Math.Min(length, blob.Length);
		}

		public char GetChar(int i)
		{
			throw new NotImplementedException();
		}

		public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
		{
			throw new NotImplementedException();
		}

		public IDataReader GetData(int i)
		{
			throw new NotImplementedException();
		}

		public string GetDataTypeName(int i)
		{
			throw new NotImplementedException();
		}

		public DateTime GetDateTime(int i)
		{
			throw new NotImplementedException();
		}

		public decimal GetDecimal(int i)
		{
			throw new NotImplementedException();
		}

		public double GetDouble(int i)
		{
			return raw.sqlite3_column_double(m_statements.Current, i);
		}

		public Type GetFieldType(int i)
		{
			throw new NotImplementedException();
		}

		public float GetFloat(int i)
		{
			return Convert.ToSingle(raw.sqlite3_column_double(m_statements.Current, i));
		}

		public Guid GetGuid(int i)
		{
			throw new NotImplementedException();
		}

		public short GetInt16(int i)
		{
			return Convert.ToInt16(raw.sqlite3_column_int(m_statements.Current, i));
		}

		public int GetInt32(int i)
		{
			return raw.sqlite3_column_int(m_statements.Current, i);
		}

		public long GetInt64(int i)
		{
			return raw.sqlite3_column_int64(m_statements.Current, i);
		}

		public string GetName(int i)
		{
			return raw.sqlite3_column_name(m_statements.Current, i).utf8_to_string();
		}

		/// <summary>
		/// Compares names with ordinal, case-sensitive equality and returns the first match. A
		/// missing name throws IndexOutOfRangeException.
		/// </summary>
		public int GetOrdinal(string name)
		{
			var cols = raw.sqlite3_column_count(m_statements.Current);
			for (var i = 0; i < cols; ++i)
			{
				if (GetName(i) == name)
					return i;
			}
			throw new IndexOutOfRangeException();
		}

		public string GetString(int i)
		{
			return raw.sqlite3_column_text(m_statements.Current, i).utf8_to_string();
		}

		/// <summary>
		/// Picks the .NET type from the column's storage class, so integers come back as long and
		/// reals as double. For example, 42 stored in an integer column returns (long)42, and SQL
		/// NULL returns null.
		/// </summary>
		public object GetValue(int i)
		{
			var colType = raw.sqlite3_column_type(m_statements.Current, i);
			if (colType == raw.SQLITE_NULL)
				return null;
			var type =
				colType == raw.SQLITE_TEXT ? typeof(string) :
				colType == raw.SQLITE_BLOB ? typeof(byte[]) :
				colType == raw.SQLITE_FLOAT ? typeof(double) :
				colType == raw.SQLITE_INTEGER ? typeof(long) :
				null;
			return SQLiteConnectorUtility.GetColumn(m_statements.Current, i, type);
		}

		public int GetValues(object[] values)
		{
			throw new NotImplementedException();
		}

		public bool IsDBNull(int i)
		{
			return raw.sqlite3_column_type(m_statements.Current, i) == raw.SQLITE_NULL;
		}

		/// <summary>
		/// Counts the columns of the current statement only.
		/// </summary>
		public int FieldCount { get { return raw.sqlite3_column_count(m_statements.Current); } }

		public object this[string index]
		{
			get { return GetValue(GetOrdinal(index)); }
		}

		public object this[int index]
		{
			get { return GetValue(index); }
		}

		#region IDisposable

		public void Dispose()
		{
			Close();
		}

		#endregion
	}
}
