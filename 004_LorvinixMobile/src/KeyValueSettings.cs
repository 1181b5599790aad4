/*
 * Stores string settings in a SQLite Settings table (Name primary key, Value) obtained from a
 * connector provider factory. Typed helpers sit on top: booleans are stored as "true"/"false",
 * integers as invariant-culture text and other types as JSON. Each get or set opens its own
 * connection. Writes and deletes run in a transaction and raise ValueChanged with the key
 * afterwards. CreateDatabase builds schema version 2, and ValidateDatabase passes GetSchemaVersion
 * and UpgradeDatabase to the library's upgrade routine, which moves version 1 files to version 2.
 */
using Libronix.Utility;
using Libronix.Utility.Data;
using Libronix.Utility.Json;
using Libronix.Utility.SQLite;
using System;
using System.Data.Common;
using System.Globalization;

namespace Lorvinix.Mobile
{
	public class KeyValueSettings : IDisposable
	{
		const int c_schemaVersion = 2;
		const string c_trueStringKey = "true";
		const string c_falseStringKey = "false";

		public event EventHandler<GenericEventArgs<string>> ValueChanged;

		/// <summary>
		/// Wraps adding and removing ValueChanged handlers so callers can subscribe weakly, as the
		/// endpoint kind provider does.
		/// </summary>
		public readonly EventInfo<KeyValueSettings, EventHandler<GenericEventArgs<string>>> ValueChangedEventInfo =
			new EventInfo<KeyValueSettings, EventHandler<GenericEventArgs<string>>>((s, e) => s.ValueChanged += e, (s, e) => s.ValueChanged -= e);

		public KeyValueSettings(IConnectorProviderFactory connectorProviderFactory, string name)
		{
			m_name = name;
			m_database = connectorProviderFactory.GetProviderForPath("{0}.db".FormatInvariant(m_name), SQLiteUtility.CreateDefaultConnection,
				ValidateDatabase, CreateDatabase, SQLiteUtility.IsDatabaseCorrupt);
		}

		public string GetStringValue(string key, string defaultValue = null)
		{
			using (var connector = m_database.CreateConnector())
			using (connector.OpenConnection())
				return connector.ExecuteScalar<string>("select value from Settings where Name = @Key;", "Key", key) ?? defaultValue;
		}

		public void SetStringValue(string key, string value)
		{
			using (var connector = m_database.CreateConnector())
			using (connector.OpenConnection())
			using (connector.BeginTransaction())
			{
				// Delete then insert acts as an upsert for the key, and both steps commit
				// together.
				connector.ExecuteNonQuery("delete from Settings where Name = @Key;", "Key", key);
				connector.ExecuteNonQuery("insert into Settings (Name, Value) values (@Key, @Value)", "Key", key, "Value", value);
				connector.CommitTransaction();
			}
			// Raised only after the commit, so handlers that read the key see the new value.
			RaiseValueChanged(key);
		}

		public bool GetBoolValue(string key, bool defaultValue = false)
		{
			// Only an exact "true" reads as true; e.g. "True" or "1" read as false, and a missing
			// key returns defaultValue.
			return GetStringValue(key, defaultValue ? c_trueStringKey : c_falseStringKey) == c_trueStringKey;
		}

		public void SetBoolValue(string key, bool value)
		{
			SetStringValue(key, value ? c_trueStringKey : c_falseStringKey);
		}

		public int? GetIntValue(string key, int? defaultValue = null)
		{
			var stringValue = GetStringValue(key);
			if (stringValue == null)
				return defaultValue;
			int intValue;
			// Unparsable text, e.g. "12a", also falls back to defaultValue.
			if (!int.TryParse(stringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
				return defaultValue;
			return intValue;
		}

		public void SetIntValue(string key, int? value)
		{
			SetStringValue(key, value?.ToString(CultureInfo.InvariantCulture));
		}

		public T GetValue<T>(string key, T defaultValue = default(T))
		{
			var stringValue = GetStringValue(key);
			if (stringValue == null)
				return defaultValue;
			// JSON properties that T does not have are ignored instead of causing a failure.
			return JsonUtility.FromJson<T>(stringValue, new JsonInputSettings
			{
				IgnoresExtraProperties = true
			});
		}

		public void SetValue<T>(string key, T value)
		{
			// A null value is stored as null, which later reads back as the default.
			SetStringValue(key, value == null ? null : JsonUtility.ToJson(value));
		}

		public void DeleteValue(string key)
		{
			using (var connector = m_database.CreateConnector())
			using (connector.OpenConnection())
			using (connector.BeginTransaction())
			{
				connector.ExecuteNonQuery("delete from Settings where Name = @Key;", "Key", key);
				connector.CommitTransaction();
			}
			RaiseValueChanged(key);
		}

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
				DisposableUtility.Dispose(ref m_database);
		}

		protected void RaiseValueChanged(string key)
		{
			EventHandlerUtility.Raise(ValueChanged, this, key);
		}

		private void CreateDatabase(IConnector connector)
		{
			using (connector.OpenConnection())
			{
				connector.ExecuteNonQuery("create table Settings (Name text primary key, Value text)");
				connector.ExecuteNonQuery("create table Info (Version int not null); insert into Info (Version) values (@Version);", "Version", c_schemaVersion);
			}
		}

		private bool ValidateDatabase(IConnector connector)
		{
			return LocalFileDatabaseUtility.UpgradeDatabase(connector, c_schemaVersion, GetSchemaVersion, UpgradeDatabase);
		}

		private int GetSchemaVersion(IConnector connector)
		{
			// Returns the Info version when one is present, 1 when only a table named after this
			// instance exists, and 0 otherwise; database errors from either query count as "not
			// found".
			int? version = null;
			try
			{
				version = connector.ExecuteScalar<int?>("select Version from Info");
			}
			catch (DbException)
			{
			}
			if (version == null)
			{
				// in schema version 1, the Settings table didn't have the Info table, so if we don't get an Info result, check for the table directly.
				try
				{
					var count = connector.ExecuteScalar<long?>("select 1 from sqlite_master WHERE type = 'table' and name = @Name", "Name", m_name);
					if (count == 1)
						version = 1;
				}
				catch (DbException)
				{
				}
			}
			return version ?? 0;
		}

		bool UpgradeDatabase(IConnector connector, int currentSchemaVersion)
		{
			// Only the version 1 layout is handled; any other version returns false.
			if (currentSchemaVersion == 1)
			{
				string previousName = m_name;
				// Compared ignoring case because SQLite table names are case-insensitive.
				if (StringUtility.Compare(m_name, "Settings", true, CultureInfo.InvariantCulture) == 0)
				{
					// can't have a table named Settings and named Settings, so rename the existing one
					connector.ExecuteNonQuery("alter table {0} rename to Settings_temp".FormatInvariant(QuoteIdentifier(m_name)));
					previousName = "Settings_temp";
				}

				// create new table
				connector.ExecuteNonQuery("create table Settings (Name text primary key, Value text)");

				// copy old table to new table
				connector.ExecuteNonQuery("insert into Settings select Name, Value from {0}".FormatInvariant(QuoteIdentifier(previousName)));

				connector.ExecuteNonQuery("create table Info (Version int not null); insert into Info (Version) values (@Version);", "Version", c_schemaVersion);
				return true;
			}

			return false;
		}

		private static string QuoteIdentifier(string name)
		{
			// Wraps the name in double quotes and doubles any inner quotes, e.g. a"b becomes
			// "a""b"; null becomes "".
			return "\"" + (name ?? "").Replace("\"", "\"\"") + "\"";
		}

		private readonly string m_name;
		private IConnectorProvider m_database;
	}
}
