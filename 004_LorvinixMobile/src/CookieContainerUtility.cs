using Libronix.Utility;
using System;
using System.Net;

namespace Lorvinix.Mobile
{
	static class CookieContainerUtility
	{
		/// <summary>
		/// Derives the URI from the cookie's own domain, path and Secure flag; a cookie without a
		/// domain is rejected.
		/// </summary>
		public static void Add(this CookieContainer container, Cookie cookie)
		{
			string strDomain = cookie.Domain;
			if (string.IsNullOrEmpty(strDomain))
				throw new ArgumentException(nameof(cookie));
			// A leading dot marks a domain cookie but cannot appear in a URI host.
			if (strDomain.StartsWithOrdinal("."))
				strDomain = strDomain.Substring(1);
			string strScheme = cookie.Secure ? Uri.UriSchemeHttps : Uri.UriSchemeHttp;
			string strPath = cookie.Path ?? "";
			Uri uri = new Uri(string.Format("{0}://{1}{2}", strScheme, strDomain, strPath));
			container.Add(uri, cookie);
		}
	}
}
