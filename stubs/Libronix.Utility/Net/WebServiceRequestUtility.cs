// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
namespace Libronix.Utility.Net
{
	/// <summary>
	/// Each method changes the request and returns the same request, for chaining.
	/// </summary>
	public static class WebServiceRequestUtility
	{
		public static TRequest WithPostMethod<TRequest>(this TRequest request)
			where TRequest : WebServiceRequestBase
		{
			request.Method = "POST";
			return request;
		}

		public static TRequest WithDeleteMethod<TRequest>(this TRequest request)
			where TRequest : WebServiceRequestBase
		{
			request.Method = "DELETE";
			return request;
		}

		public static TRequest WithSettings<TRequest>(this TRequest request, WebServiceRequestSettings settings)
			where TRequest : WebServiceRequestBase
		{
			request.Settings = settings;
			return request;
		}
	}
}
