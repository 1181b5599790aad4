// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;

namespace Libronix.Utility.Net
{
	/// <summary>
	/// Settings shared by many requests.
	/// </summary>
	public class WebServiceRequestSettings
	{
		/// <summary>
		/// Gives the value of the Authorization header of each request; null sends none.
		/// </summary>
		public Func<WebServiceRequestInfo, string> AuthorizationHeaderCreator { get; set; }

		/// <summary>
		/// Cookies sent with each request; cookies that responses set are stored in it.
		/// </summary>
		public CookieManager CookieManager { get; set; }

		public TimeSpan? DefaultTimeout { get; set; }

		public string UserAgent { get; set; }

		/// <summary>
		/// A shallow copy (the cookie manager and the callback are shared).
		/// </summary>
		public WebServiceRequestSettings Clone()
		{
			return (WebServiceRequestSettings) MemberwiseClone();
		}
	}

	/// <summary>
	/// What AuthorizationHeaderCreator is told about the request being sent.
	/// </summary>
	public class WebServiceRequestInfo
	{
		public WebServiceRequestInfo(Uri uri, string method)
		{
			Uri = uri;
			Method = method;
		}

		public Uri Uri { get; }

		public string Method { get; }
	}
}
