// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
namespace Libronix.Utility.Json.Web
{
	/// <summary>
	/// A response from a service that signs users in: says whether the request was refused for want of
	/// sign-in, and what the service said about it.
	/// </summary>
	public class LorvinixAuthenticationWebServiceResponse : AutoWebServiceResponse
	{
		/// <summary>
		/// Set when the status is 401 (as every status-named property is).
		/// </summary>
		public bool Unauthorized { get; protected set; }

		/// <summary>
		/// The WWW-Authenticate header, or null.
		/// </summary>
		public string WwwAuthenticate => Headers?["WWW-Authenticate"];

		/// <summary>
		/// The Set-Cookie header (several are joined with commas), or null.
		/// </summary>
		public string SetCookie => Headers?["Set-Cookie"];
	}
}
