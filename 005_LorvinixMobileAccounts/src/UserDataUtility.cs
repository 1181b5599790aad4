using Libronix.Utility.Invariant;
using Lorvinix.AccountServices.V1.Client.Dtos.Users;
using System.IO;

namespace Lorvinix.Mobile.Accounts
{
	/// <summary>
	/// This class defines utility methods for working with user data (e.g. Libraries) in the file system.
	/// </summary>
	public static class UserDataUtility
	{
		#region Public Methods

		/// <summary>
		/// Gets a relative file system path to a directory containing data for a user.
		/// </summary>
		/// <param name="userId">The ID of the user.</param>
		/// <returns>A relative file system path to a directory containing data for a user.</returns>
		public static string GetUserDataPath( int userId )
		{
			// The invariant conversion keeps the folder name independent of the device culture,
			// e.g. user 42 gives "Users/42" on Android.
			return Path.Combine( "Users", InvariantConvert.ToInvariantString( userId ) );
		}

		/// <summary>
		/// Gets a relative file system path to a directory containing data for a user.
		/// </summary>
		/// <param name="user">The user.</param>
		/// <returns>A relative file system path to a directory containing data for a user.</returns>
		public static string GetUserDataPath( this UserDto user )
		{
			// A null user or a user without an ID yields a null path rather than a path for a
			// default user.
			int? userId = user?.Id;
			return userId.HasValue ? GetUserDataPath( userId.Value ) : null;
		}

		#endregion
	}
}
