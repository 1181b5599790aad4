/*
 * Checks the device's local storage. Settings must outlive their object, an old store is upgraded,
 * and the SQLite connector handles parameters, readers and transactions. Files are deleted by
 * relative path, a database that fails validation is rebuilt, and service endpoints follow the
 * stored kind. The constructor starts the test device before each test, so the stores here go
 * under its local storage. Factories are made from a folder name, and GetProviderForPath receives
 * callbacks that validate or create each database.
 */
using System;
using System.IO;
using Lorvinix.Mobile;
using Lorvinix.Mobile.SQLite;
using Xunit;

namespace Tests
{
	public class DeviceSettingsTests
	{
		public DeviceSettingsTests()
		{
			// xUnit builds a new instance for each test, so this runs before every test.
			TestDevice.Start();
		}

		[Fact]
		public void SettingsSurviveARestartOfTheSettingsObject()
		{
			string changedKey = null;
			using (var settings = new DeviceSettings(new LocalDeviceDataConnectorProviderFactory()))
			{
				// Keeps the last changed key; it must end as Restart.Gone, so deleting a value
				// also raises ValueChanged.
				settings.ValueChanged += (s, e) => changedKey = e.Value;
				settings.SetStringValue("Restart.Name", "first");
				settings.SetStringValue("Restart.Name", "second");
				settings.SetBoolValue("Restart.Flag", true);
				settings.SetIntValue("Restart.Count", 42);
				// An array is stored as an object value and read back with the type given to
				// GetValue.
				settings.SetValue("Restart.Object", new[] { 1, 2 });
				settings.SetStringValue("Restart.Gone", "x");
				settings.DeleteValue("Restart.Gone");
			}

			// A second settings object over a new factory must read the values written by the
			// first.
			using (var settings = new DeviceSettings(new LocalDeviceDataConnectorProviderFactory()))
			{
				Assert.Equal("second", settings.GetStringValue("Restart.Name"));
				Assert.True(settings.GetBoolValue("Restart.Flag"));
				Assert.Equal(42, settings.GetIntValue("Restart.Count"));
				Assert.Equal(new[] { 1, 2 }, settings.GetValue<int[]>("Restart.Object"));
				// A deleted key yields the supplied default.
				Assert.Equal("default", settings.GetStringValue("Restart.Gone", "default"));
			}
			Assert.Equal("Restart.Gone", changedKey);
		}

		[Fact]
		public void AVersionOneStoreIsUpgradedWithItsValues()
		{
			// A version-1 store kept its values in a table named after the store, with no Info table.
			using (SQLiteConnectorProviderFactory.CreateLocalStorageDatabaseFactory("Old").GetProviderForPath("OldStore.db", null, connector => true,
				connector => connector.ExecuteNonQuery("create table OldStore (Name text primary key, Value text); insert into OldStore (Name, Value) values (@Name, @Value);",
					"Name", "Kept", "Value", "old value"), null))
			{
			}

			// Opening a store by its old name finds the version-1 table; its value still reads,
			// and new values can be written after the upgrade.
			using (var settings = new KeyValueSettings(ConnectorProviderFactory.CreateLocalStorageDatabaseFactory("Old"), "OldStore"))
			{
				Assert.Equal("old value", settings.GetStringValue("Kept"));
				settings.SetStringValue("New", "new value");
				Assert.Equal("new value", settings.GetStringValue("New"));
			}
		}

		[Fact]
		public void SQLiteConnectorWritesAndReadsWithParameters()
		{
			var factory = SQLiteConnectorProviderFactory.CreateLocalStorageDatabaseFactory("Connector");
			using (var provider = factory.GetProviderForPath("Items.db", null, connector => connector.ExecuteScalar<int?>("select count(*) from Items") != null,
				connector => connector.ExecuteNonQuery("create table Items (Id int primary key, Title text, Data blob)"), null))
			using (var connector = provider.CreateConnector())
			using (connector.OpenConnection())
			{
				// Parameter names work with or without the @ prefix. The two statements each
				// change one row, so the count is 2.
				Assert.Equal(2, connector.ExecuteNonQuery("insert into Items (Id, Title) values (@Id, @Title); update Items set Data = @Data where Id = @Id;",
					"Id", 1, "@Title", "one", "Data", new byte[] { 7 }));
				// A null parameter stores NULL, which IsDBNull confirms below.
				Assert.Equal(1, connector.ExecuteNonQuery("insert into Items (Id, Title) values (@Id, @Title)", "Id", 2, "Title", null));

				// No matching row gives null for a string scalar.
				Assert.Null(connector.ExecuteScalar<string>("select Title from Items where Id = @Id", "Id", 3));
				Assert.Equal("one", connector.ExecuteScalar<string>("select Title from Items where Id = @Id", "Id", 1));
				using (var reader = connector.ExecuteReader("select Id, Title, Data from Items order by Id"))
				{
					Assert.True(reader.Read());
					Assert.Equal("one", reader.GetString(1));
					var data = new byte[1];
					// Copies the blob's first byte, the 7 written by the update.
					reader.GetBytes(2, 0, data, 0, 1);
					Assert.Equal(7, data[0]);
					Assert.True(reader.Read());
					Assert.True(reader.IsDBNull(1));
					Assert.False(reader.Read());
					// One statement gives one result set, so none follows.
					Assert.False(reader.NextResult());
				}
			}
		}

		[Fact]
		public void SQLiteConnectorReaderBindsItsParametersAndATransactionFollowsARollback()
		{
			var factory = SQLiteConnectorProviderFactory.CreateLocalStorageDatabaseFactory("Connector");
			using (var provider = factory.GetProviderForPath("Rollback.db", null, connector => true,
				connector => connector.ExecuteNonQuery("create table Items (Id int primary key, Title text)"), null))
			using (var connector = provider.CreateConnector())
			using (connector.OpenConnection())
			{
				// A transaction disposed without a commit rolls back, so row 1 is gone; the next
				// transaction commits row 2.
				using (connector.BeginTransaction())
					connector.ExecuteNonQuery("insert into Items (Id, Title) values (@Id, @Title)", "Id", 1, "Title", "dropped");
				using (connector.BeginTransaction())
				{
					connector.ExecuteNonQuery("insert into Items (Id, Title) values (@Id, @Title)", "Id", 2, "Title", "kept");
					connector.CommitTransaction();
				}

				// Both statements share the one Id parameter; the count is 1 because only row 2
				// exists with Id <= 2.
				using (var reader = connector.ExecuteReader("select Title from Items where Id = @Id; select count(*) from Items where Id <= @Id", "Id", 2))
				{
					Assert.True(reader.Read());
					Assert.Equal("kept", reader.GetString(0));
					Assert.True(reader.NextResult());
					Assert.True(reader.Read());
					Assert.Equal(1, reader.GetInt32(0));
					reader.Close();
				}
			}
		}

		[Fact]
		public void AFileIsDeletedByTheRelativePathThatFindsIt()
		{
			// The file is written under the factory's base path, then found and deleted by
			// Deleted/old.db, a path relative to the storage root.
			var basePath = SQLiteConnectorProviderFactory.CreateLocalStorageDatabaseFactory("Deleted").BasePath;
			Directory.CreateDirectory(basePath);
			File.WriteAllText(Path.Combine(basePath, "old.db"), "");
			Assert.True(Lorvinix.Mobile.IO.File.Exists("Deleted/old.db"));

			Assert.True(Lorvinix.Mobile.IO.File.TryDelete("Deleted/old.db"));
			Assert.False(Lorvinix.Mobile.IO.File.Exists("Deleted/old.db"));
		}

		[Fact]
		public void ADatabaseThatFailsValidationIsDroppedAndCreatedAgain()
		{
			var factory = SQLiteConnectorProviderFactory.CreateLocalStorageDatabaseFactory("Dropped");
			Directory.CreateDirectory(factory.BasePath);
			// An empty file has no Users table, so validation fails, the file is dropped, and the
			// dropHandler creates the table.
			File.WriteAllText(Path.Combine(factory.BasePath, "Users.db"), "");
			var created = 0;

			using (var provider = factory.GetProviderForPath("Users.db",
				validationFailureHandler: connector => connector.ExecuteScalar<int?>("select count(*) from sqlite_master where name = 'Users'") == 1,
				dropHandler: connector => { created++; connector.ExecuteNonQuery("create table Users (UserId int)"); }))
			using (var connector = provider.CreateConnector())
			using (connector.OpenConnection())
				Assert.Equal(0, connector.ExecuteScalar<int>("select count(*) from Users"));

			// The dropHandler ran exactly once, and the new table starts with no rows.
			Assert.Equal(1, created);
		}

		[Fact]
		public void ServiceEndpointsFollowTheStoredKind()
		{
			// The finally block restores the test device's own endpoint kind, so later tests see
			// the kind they expect.
			var provider = (DeviceSettingsServiceEndpointKindProvider) ServiceEndpointUtility.ServiceEndpointKindProvider;
			try
			{
				// Before any change here, the accounts base URI is the public configured one.
				Assert.Equal("https://accounts.example/", ServiceEndpointUtility.GetConfigurationUri("AccountServicesBaseUri").AbsoluteUri);

				provider.SetKind(ServiceEndpointUtility.EndpointKindDebug);
				// In Debug, a relative path is appended to the local auth base URI, query
				// included.
				Assert.Equal("http://127.0.0.1:5080/auth/privacy?brand=x", ServiceEndpointUtility.GetConfigurationUri("AuthServicesBaseUri", "privacy?brand=x").AbsoluteUri);
				// A path starting with / is refused with ArgumentException.
				Assert.Throws<ArgumentException>(() => ServiceEndpointUtility.GetConfigurationUri("AuthServicesBaseUri", "/privacy"));

				// An unknown kind falls back to the public endpoints.
				provider.SetKind("Nonsense");
				Assert.Equal(ServiceEndpointUtility.EndpointKindSecure, ServiceEndpointUtility.GetPrefix());
			}
			finally
			{
				provider.SetKind(TestDevice.EndpointKind);
			}
		}
	}
}
