/*
 * Exposes the single user saved on the device as a read-only list of accounts, reading it again on
 * every query. The core authentication manager loads the saved user, which is converted to a
 * UserAccount that takes its application name and consumer token from the ApplicationInfo given at
 * construction. Lookups by user or application filter that list of zero or one entries.
 */
using Libronix.Utility;
using Libronix.Utility.IfNotNull;
using Libronix.Utility.Invariant;
using Lorvinix.AccountServices.V1.Client.Dtos.Users;
using System.Collections.ObjectModel;
using System.Linq;
using UserAccount = Lorvinix.Mobile.Accounts.UserAccount;

namespace Lorvinix.Mobile.Accounts.Android
{
	public sealed class AndroidAccountStore : IAccountStore
	{
		#region Fields

		private readonly ApplicationInfo m_applicationInfo;
		private readonly AuthenticationManagerCore m_authenticationManagerCore;

		#endregion

		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="AndroidAccountStore"/> class.
		/// </summary>
		/// <param name="applicationInfo">Information needed to interact with this account store.</param>
		public AndroidAccountStore( ApplicationInfo applicationInfo )
		{
			m_applicationInfo = applicationInfo;
			m_authenticationManagerCore = new AuthenticationManagerCore();
		}

		#endregion

		#region IAccountStore - Implementation

		public UserAccount GetUserAccount( int userId, string applicationName )
		{
			// The list holds at most one entry, so SingleOrDefault cannot meet duplicates. It
			// returns null when nobody is saved or the IDs or names differ. For example, saved
			// user 42 queried as 42 with another application name gives null.
			return GetUserAccounts().SingleOrDefault( x => ( x.UserId == userId ) && ( x.ApplicationName == applicationName ) );
		}

		public ReadOnlyCollection<UserAccount> GetUserAccounts()
		{
			// Nothing is cached, so each call reflects the currently saved user.
			UserAccount androidUserAccount = LoadUserAccount();

			if ( androidUserAccount != null )
			{
				return new[] { androidUserAccount }.ToReadOnlyCollection();
			}

			return ListUtility.CreateReadOnlyCollection<UserAccount>();
		}

		public ReadOnlyCollection<UserAccount> GetUserAccounts( string applicationName )
		{
			// ApplicationName always comes from m_applicationInfo, so this returns either the
			// saved account or an empty list.
			return GetUserAccounts().Where( x => x.ApplicationName == applicationName ).ToReadOnlyCollection();
		}

		public void AddOrUpdateUserAccount( UserAccount userAccount )
		{
		}

		public bool RemoveUserAccount( int userId, string applicationName )
		{
			return true;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Reads Android user data converting it to the Lorvinix 5 format.
		/// </summary>
		/// <returns> Re-formatted user data. </returns>
		private UserAccount LoadUserAccount()
		{
			AuthenticationManagerCore.SavedUser lorvinixSavedUser = m_authenticationManagerCore.LoadSavedUser();

			// A null saved user yields null, which GetUserAccounts turns into an empty collection.
			if ( lorvinixSavedUser != null )
			{
				return new UserAccount
				{
					AccessSecret = lorvinixSavedUser.UserAccessCredentials.AccessCredentials.Secret,
					AccessToken = lorvinixSavedUser.UserAccessCredentials.AccessCredentials.Token,
					Alias = lorvinixSavedUser.User.Alias.IfNotNull( x => x.Value ),
					ApplicationName = m_applicationInfo.ApplicationName,
					AuthCookie = lorvinixSavedUser.AuthCookie,
					ConsumerToken = m_applicationInfo.GetConsumerInfo().Token,
					Email = lorvinixSavedUser.User.Email.Value,
					ImpersonatorId = lorvinixSavedUser.UserAccessCredentials.ImpersonatorId,
					UserId = lorvinixSavedUser.UserAccessCredentials.UserId
				};
			}

			return null;
		}

		#endregion
	}
}
