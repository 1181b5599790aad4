using Libronix.Utility.Logging;

namespace Lorvinix.Mobile.Accounts
{
	/// <summary>
	/// Service invoked when the user wants to re-authenticate to the app after
	/// an initial launch.  Any open connections should be closed, and any content
	/// file handles should be closed as well.
	/// </summary>
	public interface IUserReauthenticationService
	{
		/// <summary>
		/// A flag indicating whether the user is currently signed in to the app.
		/// </summary>
		bool IsSignedIn { get; }
		/// <summary>
		/// Performs a re-authentication, showing the login dialog.  The IsSignedIn flag
		/// will be checked after this call returns; if it returns false, this is considered
		/// a success.
		/// </summary>
		void Reauthenticate();
	}
}
