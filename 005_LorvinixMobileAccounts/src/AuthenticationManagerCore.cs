/*
 * Keeps the signed-in user's credentials and profile in a local SQLite database, Users.db, which
 * has one Users table and one Info table holding the schema version. The constructor registers
 * ValidateDatabase and CreateDatabase as the provider's validation-failure and drop handlers.
 * LoadSavedUser rebuilds a SavedUser from a stored row. CreateConnector lets AuthenticationManager
 * run its own insert, update and delete statements against the same database.
 */
using System;
using System.Data;
using System.Data.Common;
using Libronix.Utility;
using Libronix.Utility.Data;
using Libronix.Utility.Json;
using Libronix.Utility.Logging;
using Lorvinix.AccountServices.OAuth.Client.Dtos;
using Lorvinix.AccountServices.V1.Client.Dtos.Users;
using Lorvinix.Mobile.SQLite;
using Newtonsoft.Json;
using UserDto = Lorvinix.AccountServices.V1.Client.Dtos.Users.UserDto;

namespace Lorvinix.Mobile.Accounts
{
	public sealed class AuthenticationManagerCore : IDisposable
	{
		public class SavedUser
		{
			public UserAccessCredentialsDto UserAccessCredentials { get; set; }
			public string AuthCookie { get; set; }
			public UserDto User { get; set; }
			public bool LoadedUserDto { get; set; }
		}

		public AuthenticationManagerCore()
		{
			m_database = SQLiteConnectorProviderFactory.CreateLocalStorageDatabaseFactory("Users")
				.GetProviderForPath("Users.db",
					validationFailureHandler: ValidateDatabase,
					dropHandler: CreateDatabase);
		}

		public SavedUser LoadSavedUser()
		{
			SavedUser user = null;
			using (var connector = m_database.CreateConnector())
			using (connector.OpenConnection())
			using (var dataReader = connector.ExecuteReader("select UserId, Email, ImpersonatorId, AccessToken, AccessSecret, AuthCookie, UserInfo from Users where AccessToken is not null and AccessSecret is not null"))
			{
				// Only the first matching row is read and any further rows are ignored; with no
				// row that has both a token and a secret, the method returns null.
				if (dataReader.Read())
				{
					var userId = dataReader.GetInt32(0);
					user = new AuthenticationManagerCore.SavedUser
					{
						UserAccessCredentials = new UserAccessCredentialsDto
						{
							UserId = userId,
							ImpersonatorId = !dataReader.IsDBNull(2) ? dataReader.GetInt32(2) : (int?)null,
							AccessCredentials = new CredentialsDto
							{
								Token = dataReader.GetValue<string>(3),
								Secret = dataReader.GetValue<string>(4),
							},
						},
						AuthCookie = dataReader.GetValue<string>(5),
					};

					var userInfo = dataReader.GetValue<string>(6);
					if (userInfo != null)
					{
						try
						{
							// Unknown JSON fields are ignored, so a profile saved with extra
							// properties still loads; a JsonException is logged and leaves User
							// null.
							user.User = userInfo.FromJson<UserDto>(new JsonInputSettings { IgnoresExtraProperties = true });
						}
						catch (JsonException ex)
						{
							Log.Warn("Invalid UserInfo: {0}", ex);
						}
					}

					if (user.User != null)
					{
						Log.Debug("LoadSavedUser, loaded");
						user.LoadedUserDto = true;
					}
					else
					{
						Log.Debug("LoadSavedUser, couldn't load");
						// If the profile is missing or unparsable, a minimal UserDto is built from
						// the id and email columns, and LoadedUserDto stays false so that the
						// caller can fetch the full profile.
						user.User = new UserDto { Id = userId, Email = dataReader.GetString(1) };
					}
				}
			}

			return user;
		}

		public IConnector CreateConnector()
		{
			return m_database.CreateConnector();
		}

		public void Dispose()
		{
			DisposableUtility.Dispose(ref m_database);
			GC.SuppressFinalize(this);
		}

		private void CreateDatabase(IConnector connector)
		{
			connector.ExecuteNonQuery(c_createDatabaseSql,
				"Version", c_schemaVersion);
		}

		private bool ValidateDatabase(IConnector connector)
		{
			return connector.UpgradeDatabase(c_schemaVersion, GetSchemaVersion, UpgradeDatabase);
		}

		private int GetSchemaVersion(IConnector connector)
		{
			int? version = null;

			try
			{
				version = connector.ExecuteScalar<int?>(c_getInfoVersionSql);
			}
			catch (DbException)
			{
				// doesn't matter
			}

			// If the version query fails, Info is absent. If Users can still be queried, the
			// database dates from before Info and is treated as version 1; if neither table can be
			// queried, the result is 0.
			if (!version.HasValue)
			{
				try
				{
					connector.ExecuteNonQuery("select count(*) from Users");
					version = 1;
				}
				catch (DbException)
				{
					// doesn't matter
				}
			}

			return version ?? 0;
		}

		private bool UpgradeDatabase(IConnector connector, int currentSchemaVersion)
		{
			// Only version 1 is upgraded: it gets the UserInfo column and an Info table stamped
			// with version 2. Any other version makes this return false.
			if (currentSchemaVersion == 1)
			{
				connector.ExecuteNonQuery("alter table Users add column UserInfo text");
				connector.ExecuteNonQuery("create table Info (\r\n\tVersion int not null\r\n);\r\ninsert into Info (Version) values (@Version);",
					"Version", c_schemaVersion);

				return true;
			}

			return false;
		}

		const int c_schemaVersion = 2;
		const string c_createDatabaseSql = @"
create table Info (
	Version int not null
);

create table Users (
	UserId int primary key,
	Email text not null,
	ImpersonatorId int,
	AccessToken text,
	AccessSecret text,
	AuthCookie text,
	UserInfo text
);

insert into Info (Version) values (@Version);
";
		const string c_getInfoVersionSql = "select Version from Info;";

		static readonly Logger Log = LogManager.GetLogger(nameof(AuthenticationManagerCore));
		private IConnectorProvider m_database;
	}
}
