/*
 * Finds signs in web service responses and errors that the server has dropped the user's session,
 * and asks the registered reauthentication service to sign in again. The public
 * ValidateAuthentication overloads gather a status code, Unauthorized or WWW-Authenticate flags,
 * and any Set-Cookie value that empties the .ASPXAUTH cookie, then pass them to one private check.
 * That check returns false and triggers reauthentication only while the user is signed in. With no
 * service registered, every check passes.
 */
using System;
using System.Net;

using Libronix.Utility;
using Libronix.Utility.IfNotNull;
using Libronix.Utility.Json.Web;
using Libronix.Utility.Logging;
using Libronix.Utility.Net;

namespace Lorvinix.Mobile.Accounts
{
	public static class AuthenticationLostUtility
	{
		static readonly Logger Log = LogManager.GetLogger(typeof(AuthenticationLostUtility).Name);

		public static void HandleAuthenticationLost()
		{
			IUserReauthenticationService reauthenticationService = UserReauthenticationServiceProvider.Service;

			if (reauthenticationService == null)
			{
				Log.Debug("FireAuthenticationLost: No reauthentication service; skipping");
				return;
			}

			Log.Info("FireAuthenticationLost calling Reauthenticate");
			reauthenticationService.Reauthenticate();
		}

		/// <summary>
		/// Null counts as valid. Headers and status are checked before the response, and the first
		/// failure returns at once, so one call requests reauthentication at most once.
		/// </summary>
		public static bool ValidateAuthentication(this WebServiceException exception)
		{
			if (exception == null)
			{
				return true;
			}

			if (!exception.ResponseHeaders.ValidateAuthentication(exception.ResponseStatusCode))
			{
				return false;
			}

			if (!exception.Response.ValidateAuthentication())
			{
				return false;
			}
			
			return true;
		}

		public static bool ValidateAuthentication(this WebServiceResponse response)
		{
			if (response == null)
			{
				return true;
			}

			if (!response.Headers.ValidateAuthentication(response.StatusCode))
			{
				return false;
			}

			return true;
		}
		
		public static bool ValidateAuthentication(this LorvinixAuthenticationWebServiceResponse response)
		{
			if (response == null)
			{
				return true;
			}

			var isUnauthorizedOrWwwAuthenticate = response.Unauthorized;

			// When the Unauthorized flag is false but a WWW-Authenticate header is present, the
			// status code comes from an exception built from the response, and 401 or 403 then
			// counts. For example, a 403 with that header yields true.
			if (isUnauthorizedOrWwwAuthenticate == false &&
				!response.WwwAuthenticate.IsNullOrEmpty())
			{
				var statusCode = response.CreateException(null, null).ResponseStatusCode;

				isUnauthorizedOrWwwAuthenticate = statusCode == HttpStatusCode.Unauthorized ||
					statusCode == HttpStatusCode.Forbidden;
			}

			if (!response.SetCookie.ValidateAuthentication(isUnauthorizedOrWwwAuthenticate))
			{
				return false;
			}

			return true;
		}

		static bool ValidateAuthentication(this WebHeaderCollection headers, HttpStatusCode? statusCode)
		{
			var setAspxAuthCookie = headers.GetAspxAuthSetCookieHeader();
			// Only 401 counts as unauthorized here. A null status code gives false, which leaves
			// the cookie as the only signal.
			return ValidateAuthentication(setAspxAuthCookie, statusCode == HttpStatusCode.Unauthorized);
		}

		static bool ValidateAuthentication(this string setAspxAuthCookie, bool isResponseUnauthorizedOrWwwAuthenticate)
		{
			var reauthenticationService = UserReauthenticationServiceProvider.Service;

			if (reauthenticationService == null)
			{
				Log.Debug("ValidateAuthentication: No reauthentication service; skipping");
				return true;
			}

			var isUserSignedIn = reauthenticationService.IsSignedIn;
			// A Set-Cookie containing .ASPXAUTH=; sets that cookie to an empty value, which counts
			// as lost authentication.
			var isUnauthorizationCookie = !string.IsNullOrWhiteSpace(setAspxAuthCookie) && setAspxAuthCookie.Contains(".ASPXAUTH=;");

			if (isUserSignedIn && (isUnauthorizationCookie || isResponseUnauthorizedOrWwwAuthenticate))
			{
				Log.Warn("Authentication lost: {0}", isResponseUnauthorizedOrWwwAuthenticate ? "Unauthorized or WwwAuthenticate" : "ASPXAUTH cookie");
				HandleAuthenticationLost();
				return false;
			}

			return true;
		}

		static string GetAspxAuthSetCookieHeader(this WebHeaderCollection headers)
		{
			// Null headers yield no keys. The name match is exact and case-sensitive, and a value
			// is returned only if it empties .ASPXAUTH; otherwise the result is null.
			foreach (var name in headers.IfNotNull(x => x.AllKeys).EmptyIfNull())
			{
				if (name == "Set-Cookie")
				{
					var value = headers[name];
					if (value != null && value.Contains(".ASPXAUTH=;"))
						return value;
				}
			}

			return null;
		}
	}
}
