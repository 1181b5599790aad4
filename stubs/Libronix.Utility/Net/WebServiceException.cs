// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using System.Net;

namespace Libronix.Utility.Net
{
	/// <summary>
	/// A request failed: no response at all (network, timeout), or a response the caller's type does not expect.
	/// </summary>
	public class WebServiceException : Exception
	{
		public WebServiceException(string message, WebServiceResponse response, Exception innerException)
			: base(message, innerException)
		{
			Response = response;
		}

		public WebServiceResponse Response { get; }

		public HttpStatusCode? ResponseStatusCode => Response?.StatusCode;

		public WebHeaderCollection ResponseHeaders => Response?.Headers;
	}
}
