namespace Lorvinix.Mobile.Accounts
{
	/// <summary>
	/// This class stores an <c>IUserReauthenticationService</c>.
	/// </summary>
	public static class UserReauthenticationServiceProvider
	{
		#region Properties

		/// <summary>
		/// The service that can relaunch the app again in case it needs to re-prompt to authenticate with user credentials (which can no longer be restored by the previous mechanism - re-using the access tokens).
		/// </summary>
		public static IUserReauthenticationService Service { get; private set; }

		#endregion

		#region Public Methods

		/// <summary>
		/// Sets the singleton instance the of <c>IUserReauthenticationService</c>.
		/// </summary>
		/// <param name="service">The <c>IUserReauthenticationService</c> instance.</param>
		public static void RegisterService( IUserReauthenticationService service )
		{
			// Each call replaces the previous service; Service stays null until a service is
			// registered, and passing null clears it.
			Service = service;
		}

		#endregion
	}
}
