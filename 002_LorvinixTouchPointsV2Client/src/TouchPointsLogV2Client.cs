/*
 * Posts telemetry event collections and an application-properties query as JSON to paths under a
 * base URI. The request settings are fixed when the client is built: one constructor builds them
 * around a single authorization cookie, and the other takes the caller's settings as given. Every
 * call then goes through the base class's request builder with those settings.
 */
using System;
using System.Net;
using Libronix.Utility.Json.Web;
using Libronix.Utility.Net;
using Lorvinix.TouchPoints.Models.Base;
using Lorvinix.TouchPoints.Models.LogV2;

namespace Lorvinix.TouchPoints.V2.Client
{
    public sealed class TouchPointsLogV2Client : JsonWebServiceClientBase
    {
        /// <summary>
        /// Puts the cookie into a new cookie manager, which is the only request setting this
        /// overload supplies.
        /// </summary>
        public TouchPointsLogV2Client(Uri baseUri, Cookie authorizationCookie) : base(baseUri, new JsonWebServiceClientSettings { RequestSettings = new WebServiceRequestSettings { CookieManager = GetCookieManagerWithAuthorizationCookie(authorizationCookie) } }) { }

        /// <summary>
        /// Hands the caller's request settings to the base class unchanged, so any authorization
        /// must already be in them.
        /// </summary>
        public TouchPointsLogV2Client(Uri baseUri, WebServiceRequestSettings webServiceRequestSettings) : base(baseUri, new JsonWebServiceClientSettings { RequestSettings = webServiceRequestSettings }) { }

        /// <summary>
        /// Each method posts its DTO as JSON to a path relative to the base URI and waits for the
        /// reply. Only GetConfiguration passes the parsed reply back to the caller.
        /// </summary>
        public void CreateEvents(EventWithRegistrationCollectionDto events) => CreateRequest<CreateEventResponse>("eventswithregistration").WithPostMethod().WithJsonContent(events).GetResponse();

        /// <summary>
        /// Posts to the same eventswithregistration path as CreateEvents, so the two calls send
        /// identical requests.
        /// </summary>
        public void CreateEventsWithRegistration(EventWithRegistrationCollectionDto events) => CreateRequest<CreateEventResponse>("eventswithregistration").WithPostMethod().WithJsonContent(events).GetResponse();

        public void CreateFullEvents(FullEventCollectionDto events) => CreateRequest<CreateEventResponse>("fullevents").WithPostMethod().WithJsonContent(events).GetResponse();

        /// <summary>
        /// Takes the same DTO type as the registration calls but sends it to the batch path.
        /// </summary>
        public void CreateBatchedEvents(EventWithRegistrationCollectionDto events) => CreateRequest<CreateEventResponse>("batch").WithPostMethod().WithJsonContent(events).GetResponse();

        public GetConfigurationResponse GetConfiguration(ApplicationPropertiesDto applicationProperties) => CreateRequest<GetConfigurationResponse>("getconfiguration").WithPostMethod().WithJsonContent(applicationProperties).GetResponse();

        /// <summary>
        /// Must be static because the first constructor calls it in its base initializer, before
        /// the instance exists.
        /// </summary>
        private static CookieManager GetCookieManagerWithAuthorizationCookie(Cookie authorizationCookie)
        {
            var cookieManager = new CookieManager();
            cookieManager.CookieContainer.Add(authorizationCookie);
            return cookieManager;
        }
    }
}
