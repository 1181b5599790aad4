// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using Libronix.Utility.Net;

namespace Libronix.Utility.Json.Web
{
	/// <summary>
	/// Base of a client for one JSON service: requests go to paths relative to the base URI.
	/// </summary>
	public abstract class JsonWebServiceClientBase
	{
		protected JsonWebServiceClientBase(Uri baseUri, JsonWebServiceClientSettings settings)
		{
			m_baseUri = baseUri ?? throw new ArgumentNullException(nameof(baseUri));
			m_settings = settings ?? new JsonWebServiceClientSettings();
		}

		protected AutoWebServiceRequest<TResponse> CreateRequest<TResponse>(string relativeUri)
		{
			return new AutoWebServiceRequest<TResponse>(new Uri(m_baseUri, relativeUri)) { Settings = m_settings.RequestSettings };
		}

		readonly Uri m_baseUri;
		readonly JsonWebServiceClientSettings m_settings;
	}

	public class JsonWebServiceClientSettings
	{
		public WebServiceRequestSettings RequestSettings { get; set; }
	}
}
