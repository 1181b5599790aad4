using System;
using System.Net;
using Libronix.Utility;
using Libronix.Utility.Json;
using Libronix.Utility.Json.Web;
using Libronix.Utility.Net;

namespace Lorvinix.DeviceServices.Client.Request
{
    using static UriUtility;
    using static WebServiceRequestUtility;

    /// <summary>
    /// Base type for all requests.
    /// </summary>
    /// <remarks>
    /// This type is used as a base type for any endpoint-specific type,
    /// such as <see cref="RegistrationRequest"/>. Endpoint-specific types
    /// provide operations around the features available on the endpoint,
    /// such as registration. These small wrapper types are intended to
    /// make it obvious what endpoints are available in the vast narrative
    /// that the API defines and provide you a simple place to start when
    /// determining what functionality is available in the API.
    ///
    /// For proper usage of a request type, please refer to its type
    /// documentation, such as <see cref="RegistrationRequest"/>.
    /// </remarks>
    public abstract class RequestBase
    {
        /// <summary>
        /// Constructor for derived types.
        /// </summary>
        protected RequestBase(Uri baseUri, DeviceServicesClientSettings settings)
        {
            BaseUri = baseUri;

            WebHeaders = new WebHeaderCollection
            {
                [c_lorvinixAuthVersionHeader] = c_lorvinixAuthVersion
            };

            // The settings object must not be null, because its members are read here.
            RequestSettings = settings.RequestSettings;
            RequestSettingsCreator = settings.RequestSettingsCreator;
            // When the caller gives no input settings, responses are parsed with extra properties
            // ignored. Fields this client does not model then do not fail parsing.
            JsonInputSettings = settings.JsonInputSettings ?? new JsonInputSettings { IgnoresExtraProperties = true };
            // This may be null; it is passed on as-is when request bodies are written.
            JsonOutputSettings = settings.JsonOutputSettings;
        }

        /// <summary>
        /// Creates a request to GET an object of type <typeparamref name="TResponse"/> from <paramref name="relativeUri"/>.
        /// </summary>
        protected AutoWebServiceRequest<TResponse> CreateRequest<TResponse>(string relativeUri) =>
            DoCreateRequest<TResponse>(new Uri($"{BaseUri}{relativeUri}" ));

        /// <summary>
        /// Creates a request to GET an object of type <typeparamref name="TResponse"/> from <paramref name="relativeUriPattern"/>.
        /// If any properties on <paramref name="uriParameters"/> match any names in <paramref name="relativeUriPattern"/>, the
        /// pattern will automatically have its value replaced by the corresponding value in <paramref name="uriParameters"/>.
        /// </summary>
        protected AutoWebServiceRequest<TResponse> CreateRequest<TResponse>(string relativeUriPattern, object uriParameters) =>
            DoCreateRequest<TResponse>(FromPattern($"{BaseUri}{relativeUriPattern}", uriParameters));

        /// <summary>
        /// Creates a request to GET an object of type <typeparamref name="TResponse"/> from <paramref name="uri"/>.
        /// </summary>
        protected AutoWebServiceRequest<TResponse> DoCreateRequest<TResponse>(Uri uri)
        {
            // A fixed RequestSettings always wins. The factory is called only when that is null,
            // and then once for each request built. If both are null, null is passed to
            // WithSettings.
            var settings = RequestSettings ?? RequestSettingsCreator?.Invoke();
            // Every request from this instance is given the header collection built in the
            // constructor.
            var jsonRequest = new AutoWebServiceRequest<TResponse>(uri) { JsonInputSettings = JsonInputSettings, AdditionalHeaders = WebHeaders };
            return jsonRequest.WithSettings(settings);
        }

        /// <summary>
        /// The Base URI used to make requests to the Devices API REST server.
        /// </summary>
        protected Uri BaseUri { get; }

        /// <summary>
        /// The Web Headers to add to every request.
        /// </summary>
        protected WebHeaderCollection WebHeaders { get; }

        /// <summary>
        /// Additional web request settings to use for the request to the web server.
        /// </summary>
        protected WebServiceRequestSettings RequestSettings { get; }

        /// <summary>
        /// Factory for additional web request settings to use for the request to the web server.
        /// </summary>
        protected Func<WebServiceRequestSettings> RequestSettingsCreator { get; }

        /// <summary>
        /// Additional settings to be used when parsing the JSON response from the API.
        /// </summary>
        protected JsonInputSettings JsonInputSettings { get; }

        /// <summary>
        /// Additional settings used when writing JSON to be sent to the API.
        /// </summary>
        protected JsonOutputSettings JsonOutputSettings { get; }

        /// <summary>
        /// This is the header name and value sent with every request built by this class.
        /// </summary>
        private const string c_lorvinixAuthVersionHeader = "x-lorvinix-auth-version";
        private const string c_lorvinixAuthVersion = "1.0";
    }
}
