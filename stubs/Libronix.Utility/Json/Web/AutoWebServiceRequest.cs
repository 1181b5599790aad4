// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Libronix.Utility.Net;
using Newtonsoft.Json;

namespace Libronix.Utility.Json.Web
{
	/// <summary>
	/// A request whose response is read into <typeparamref name="TResponse"/> by status: the property named
	/// after the status code (OK, Created, NotFound, ...; any case) gets true if it is a bool, else the JSON
	/// body. If the response type has no property for the status, a WebServiceException is thrown.
	/// </summary>
	public class AutoWebServiceRequest<TResponse> : WebServiceRequestBase
	{
		public AutoWebServiceRequest(Uri uri)
			: base(uri)
		{
		}

		public JsonInputSettings JsonInputSettings { get; set; }

		public TResponse GetResponse()
		{
			// Run on the thread pool so that a caller's synchronization context cannot deadlock the wait.
			return Task.Run(() => GetResponseAsync()).GetAwaiter().GetResult();
		}

		public async Task<TResponse> GetResponseAsync(CancellationToken cancellationToken = default(CancellationToken))
		{
			var received = await SendAsync(cancellationToken).ConfigureAwait(false);
			var response = (TResponse) Activator.CreateInstance(typeof(TResponse), nonPublic: true);
			var webServiceResponse = response as WebServiceResponse ?? new WebServiceResponse();
			webServiceResponse.StatusCode = received.StatusCode;
			webServiceResponse.Headers = received.Headers;

			var property = FindStatusProperty(received.StatusCode);
			if (property == null)
				throw new WebServiceException("{0} {1} returned {2} ({3}).".FormatInvariant(Method, Uri, (int) received.StatusCode, received.StatusCode), webServiceResponse, null);

			object value;
			if (property.PropertyType == typeof(bool))
			{
				value = true;
			}
			else if (string.IsNullOrWhiteSpace(received.Body))
			{
				value = null;
			}
			else
			{
				try
				{
					value = JsonUtility.FromJson(received.Body, property.PropertyType, JsonInputSettings);
				}
				catch (JsonException e)
				{
					throw new WebServiceException("{0} {1} returned {2} with a body that could not be read: {3}".FormatInvariant(Method, Uri, (int) received.StatusCode, e.Message), webServiceResponse, e);
				}
			}
			property.SetValue(response, value);
			return response;
		}

		private static PropertyInfo FindStatusProperty(HttpStatusCode statusCode)
		{
			var names = Enum.GetNames(typeof(HttpStatusCode)).Where(x => (HttpStatusCode) Enum.Parse(typeof(HttpStatusCode), x) == statusCode).ToList();
			var property = typeof(TResponse).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(x => names.Contains(x.Name, StringComparer.OrdinalIgnoreCase));

			// A private setter declared on a base class is reachable only through the declaring type.
			return property?.DeclaringType.GetProperty(property.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}
	}
}
