// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using Libronix.Utility.Net;

namespace Libronix.Utility.Json.Web
{
	/// <summary>
	/// Base of response types that want the status code and headers of the response as well.
	/// </summary>
	public class AutoWebServiceResponse : WebServiceResponse
	{
		/// <summary>
		/// Returns (does not throw) an exception carrying this response.
		/// </summary>
		public WebServiceException CreateException()
		{
			return CreateException(null, null);
		}

		public WebServiceException CreateException(string message)
		{
			return CreateException(message, null);
		}

		public WebServiceException CreateException(string message, Exception innerException)
		{
			return new WebServiceException(message ?? "The service returned {0} ({1}).".FormatInvariant((int) StatusCode, StatusCode), this, innerException);
		}
	}
}
