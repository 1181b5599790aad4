// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System.Net;

namespace Libronix.Utility.Net
{
	/// <summary>
	/// The status and headers of an HTTP response.
	/// </summary>
	public class WebServiceResponse
	{
		public HttpStatusCode StatusCode { get; internal set; }

		public WebHeaderCollection Headers { get; internal set; }
	}
}
