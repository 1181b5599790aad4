// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Libronix.Utility.Net
{
	/// <summary>
	/// The cookies that requests send and that responses set, shared by every request given these settings.
	/// </summary>
	public class CookieManager
	{
		public CookieContainer CookieContainer { get; } = new CookieContainer();

		public event EventHandler CookiesChanged;

		/// <summary>
		/// Stores the cookie(s) of one Set-Cookie header value as received from <paramref name="uri"/>.
		/// </summary>
		public void SetCookies(Uri uri, string setCookieHeader)
		{
			CookieContainer.SetCookies(uri, setCookieHeader);
			CookiesChanged.Raise(this);
		}

		public IEnumerable<UriCookie> GetUriCookies()
		{
			return CookieContainer.GetAllCookies().Cast<Cookie>()
				.Select(x => new UriCookie(new Uri((x.Secure ? "https://" : "http://") + x.Domain.TrimStart('.') + x.Path), x))
				.ToList();
		}

		public void ExpireCookies()
		{
			foreach (Cookie cookie in CookieContainer.GetAllCookies())
				cookie.Expired = true;
			CookiesChanged.Raise(this);
		}
	}

	public sealed class UriCookie
	{
		public UriCookie(Uri uri, Cookie cookie)
		{
			Uri = uri;
			Cookie = cookie;
		}

		public Uri Uri { get; }

		public Cookie Cookie { get; }
	}

	public static class CookieUtility
	{
		/// <summary>
		/// Writes the cookie as a Set-Cookie header value, e.g. "name=value; domain=.x.example; path=/".
		/// </summary>
		public static string ToSetCookieHeaderValue(this Cookie cookie)
		{
			var value = cookie.Name + "=" + cookie.Value;
			if (!string.IsNullOrEmpty(cookie.Domain))
				value += "; domain=" + cookie.Domain;
			if (!string.IsNullOrEmpty(cookie.Path))
				value += "; path=" + cookie.Path;
			if (cookie.Expires != DateTime.MinValue)
				value += "; expires=" + cookie.Expires.ToUniversalTime().ToString("R");
			if (cookie.Secure)
				value += "; secure";
			if (cookie.HttpOnly)
				value += "; httponly";
			return value;
		}
	}
}
