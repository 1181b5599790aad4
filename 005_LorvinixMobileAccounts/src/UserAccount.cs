namespace Lorvinix.Mobile.Accounts
{
	/// <summary>
	/// This class represents an account of a Lorvinix user associated with this device.
	/// </summary>
	public sealed class UserAccount
	{
		#region Properties

		/// <summary>
		/// The ID of the user.
		/// </summary>
		public int UserId { get; set; }

		/// <summary>
		/// The ID of the impersonator, if this user is being impersonated, otherwise <c>null</c>.
		/// </summary>
		public int? ImpersonatorId { get; set; }

		/// <summary>
		/// The user's email.
		/// </summary>
		public string Email { get; set; }

		/// <summary>
		/// The user's friendly name.
		/// </summary>
		public string Alias { get; set; }

		/// <summary>
		/// The user's authentication cookie.
		/// </summary>
		public string AuthCookie { get; set; }

		/// <summary>
		/// The user's access token.
		/// </summary>
		public string AccessToken { get; set; }

		/// <summary>
		/// The user's access secret.
		/// </summary>
		public string AccessSecret { get; set; }

		/// <summary>
		/// The consumer token for this application.
		/// </summary>
		public string ConsumerToken { get; set; }

		/// <summary>
		/// The name of the Lorvinix 5 application used to sign in.
		/// </summary>
		public string ApplicationName { get; set; }

		#endregion
	}
}
