// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System.Text;
using Libronix.Utility.Net;

namespace Libronix.Utility.Json.Web
{
	public static class JsonWebServiceRequestUtility
	{
		/// <summary>
		/// Makes <paramref name="content"/>, written as JSON, the body of the request.
		/// </summary>
		public static TRequest WithJsonContent<TRequest>(this TRequest request, object content)
			where TRequest : WebServiceRequestBase
		{
			return WithJsonContent(request, content, null);
		}

		public static TRequest WithJsonContent<TRequest>(this TRequest request, object content, JsonOutputSettings settings)
			where TRequest : WebServiceRequestBase
		{
			request.Content = Encoding.UTF8.GetBytes(JsonUtility.ToJson(content, settings));
			request.ContentType = "application/json; charset=utf-8";
			return request;
		}
	}
}
