using System.Collections.ObjectModel;
using Lorvinix.AccountServices.OAuth.Client;
using Libronix.Utility.Logging;

namespace Lorvinix.Mobile.Accounts
{
    /// <summary>
    /// An AccountStore is a digital filing cabinet that allows easy access to UserAccounts that identify users
    /// with an associated OAuth2 token set that can be used to authenticate calls to the Lorvinix.com API endpoints.
    /// </summary>
    public interface IAccountStore
    {
		/// <summary>
		/// Retrieves the requested UserAccount from the store. Returns null if the UserAccount could not be retrieved.
		/// </summary>
		/// <param name="userId">User ID</param>
		/// <param name="applicationName">Application Name</param>
		/// <returns>the UserAccount for the specified User and Application</returns>
        UserAccount GetUserAccount(int userId, string applicationName);

		/// <summary>
		/// Gets a read-only list of all user accounts.
		/// </summary>
		/// <returns>ReadOnlyCollection of UserAccounts</returns>
        ReadOnlyCollection<UserAccount> GetUserAccounts();

		/// <summary>
		/// Retrieves zero or more user accounts from the store scoped to the specified application.
		/// If no application exists for specified applicationName a non-null, but empty list will be returned.
		/// </summary>
		/// <param name="applicationName">Application Name</param>
		/// <returns>a list of UserAccounts for the specified application</returns>
        ReadOnlyCollection<UserAccount> GetUserAccounts(string applicationName);

		/// <summary>
		/// Adds user account to the store. Adds on create, and updates on existing accounts
		/// </summary>
        void AddOrUpdateUserAccount(UserAccount userAccount);

		/// <summary>
		/// Removes the specified user account from a store. If no matching user account exists, 
		/// the store remains unchanged and this method returns false. If a matching account is
		/// successfully removed from the store, this method returns true.
		/// </summary>
		/// <param name="userId">User ID</param>
		/// <param name="applicationName">Application Name</param>
        bool RemoveUserAccount(int userId, string applicationName);        
    }
}
