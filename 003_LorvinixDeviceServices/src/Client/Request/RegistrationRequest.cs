using System;
using System.Threading;
using System.Threading.Tasks;
using Libronix.Utility.Json.Web;
using Libronix.Utility.Net;
using Lorvinix.DeviceServices.Client.Response.Registrations;
using Lorvinix.DeviceServices.Models;

namespace Lorvinix.DeviceServices.Client.Request
{
    using static JsonWebServiceRequestUtility;
    using static WebServiceRequestUtility;

    /// <summary>
    /// The Registration resource
    /// </summary>
    public sealed class RegistrationRequest : RequestBase
    {
        /// <summary>
        /// The base URI must end with a slash, because each path below is appended to it as text.
        /// </summary>
        public RegistrationRequest(Uri baseUri, DeviceServicesClientSettings settings)
            : base(baseUri, settings) { }
        /// <summary>
        /// This endpoint is used to register a device with the Devices API. The registration
        /// associates metadata about a device and the user it belongs to during the request's
        /// lifetime and can then be used by mobile apps to route/direct push notifications to
        /// interested device registration objects.
        /// </summary>
        public Create Create(RegistrationDto registrationDto) =>
            DoCreate(registrationDto).GetResponse();

        /// <summary>
        /// This endpoint is used to register a device with the Devices API. The registration
        /// associates metadata about a device and the user it belongs to during the request's
        /// lifetime and can then be used by mobile apps to route/direct push notifications to
        /// interested device registration objects.
        /// </summary>
        public Task<Create> CreateAsync(RegistrationDto registrationDto,
            CancellationToken cancellationToken = default) =>
            DoCreate(registrationDto).GetResponseAsync(cancellationToken);

        /// <summary>
        /// Each sync and async pair shares one builder like this, so both send the same request,
        /// and a new request is built on every call. The DTO is written as the JSON body with
        /// JsonOutputSettings, which may be null.
        /// </summary>
        private AutoWebServiceRequest<Create> DoCreate(RegistrationDto registrationDto) =>
            CreateRequest<Create>("registrations").WithPostMethod().WithJsonContent(registrationDto, JsonOutputSettings);

        /// <summary>
        /// This endpoint is used to unregister a device with the Devices API, which removes it
        /// from the system and no longer keeps track of it, or receives any push notifications
        /// for it.
        /// </summary>
        public Delete Delete(string registrationId) =>
            DoDelete(registrationId).GetResponse();

        /// <summary>
        /// This endpoint is used to unregister a device with the Devices API, which removes it
        /// from the system and no longer keeps track of it, or receives any push notifications
        /// for it.
        /// </summary>
        public Task<Delete> DeleteAsync(string registrationId,
            CancellationToken cancellationToken = default) =>
            DoDelete(registrationId).GetResponseAsync(cancellationToken);

        /// <summary>
        /// The anonymous property name must match the "{registrationId}" placeholder, or the value
        /// is not put into the path. Renaming the parameter also renames the property, so the two
        /// must change together.
        /// </summary>
        private AutoWebServiceRequest<Delete> DoDelete(string registrationId) =>
            CreateRequest<Delete>("registrations/{registrationId}", new { registrationId }).WithDeleteMethod();

        /// <summary>
        /// This endpoint is used to retrieve the details of the specified registration
        /// </summary>
        public GetById GetById(string registrationId) =>
            DoGetById(registrationId).GetResponse();

        /// <summary>
        /// This endpoint is used to retrieve the details of the specified registration
        /// </summary>
        public Task<GetById> GetByIdAsync(string registrationId,
            CancellationToken cancellationToken = default) =>
            DoGetById(registrationId).GetResponseAsync(cancellationToken);

        /// <summary>
        /// No method is set, so this is a GET, the default for requests from CreateRequest.
        /// </summary>
        private AutoWebServiceRequest<GetById> DoGetById(string registrationId) =>
            CreateRequest<GetById>("registrations/{registrationId}", new { registrationId });

        /// <summary>
        /// This endpoint is used to retrieve all of the registration information for the 
        /// authenticated user. This collection operation returns a paginated result set.
        /// </summary>
        public GetForCurrentUser GetForCurrentUser() =>
            DoGetForCurrentUser().GetResponse();

        /// <summary>
        /// This endpoint is used to retrieve all of the registration information for the 
        /// authenticated user. This collection operation returns a paginated result set.
        /// </summary>
        public Task<GetForCurrentUser> GetForCurrentUserAsync(CancellationToken cancellationToken = default) =>
            DoGetForCurrentUser().GetResponseAsync(cancellationToken);

        /// <summary>
        /// No offset or limit is sent, so paging is left to the server's defaults.
        /// </summary>
        private AutoWebServiceRequest<GetForCurrentUser> DoGetForCurrentUser() =>
            CreateRequest<GetForCurrentUser>("registrations");

        /// <summary>
        /// This endpoint is used to retrieve all of the registration information for the 
        /// authenticated user. This collection operation returns a paginated result set.
        /// </summary>
        public GetForCurrentUser GetForCurrentUser(int offset, int limit) =>
            DoGetForCurrentUser(offset, limit).GetResponse();

        /// <summary>
        /// This endpoint is used to retrieve all of the registration information for the 
        /// authenticated user. This collection operation returns a paginated result set.
        /// </summary>
        public Task<GetForCurrentUser> GetForCurrentUserAsync(int offset, int limit,
            CancellationToken cancellationToken = default) =>
            DoGetForCurrentUser(offset, limit).GetResponseAsync(cancellationToken);

        /// <summary>
        /// FromPattern sees the property names offset and limit, so renaming these parameters
        /// changes what is sent. Neither value is checked here, and zero or negative values go out
        /// as given.
        /// </summary>
        private AutoWebServiceRequest<GetForCurrentUser> DoGetForCurrentUser(int offset, int limit) =>
            CreateRequest<GetForCurrentUser>("registrations", new { offset, limit });

        /// <summary>
        /// This endpoint is used to retrieve all of the registration information for the 
        /// authenticated user. This collection operation returns a paginated result set.
        /// </summary>
        public GetForCurrentUser GetForCurrentUser(string application) =>
            DoGetForCurrentUser(application).GetResponse();

        /// <summary>
        /// This endpoint is used to retrieve all of the registration information for the 
        /// authenticated user. This collection operation returns a paginated result set.
        /// </summary>
        public Task<GetForCurrentUser> GetForCurrentUserAsync(string application,
            CancellationToken cancellationToken = default) =>
            DoGetForCurrentUser(application).GetResponseAsync(cancellationToken);

        /// <summary>
        /// This uses the same "registrations" path with only the application value. Its property
        /// name matters in the same way, and a null application is passed on unchecked.
        /// </summary>
        private AutoWebServiceRequest<GetForCurrentUser> DoGetForCurrentUser(string application) =>
            CreateRequest<GetForCurrentUser>("registrations", new { application });

        /// <summary>
        /// This endpoint is used to retrieve all of the registration information for the 
        /// authenticated user. This collection operation returns a paginated result set.
        /// </summary>
        public GetForCurrentUser GetForCurrentUser(string application, int offset, int limit) =>
            DoGetForCurrentUser(application, offset, limit).GetResponse();

        /// <summary>
        /// This endpoint is used to retrieve all of the registration information for the 
        /// authenticated user. This collection operation returns a paginated result set.
        /// </summary>
        public Task<GetForCurrentUser> GetForCurrentUserAsync(string application, int offset,
            int limit, CancellationToken cancellationToken = default) =>
            DoGetForCurrentUser(application, offset, limit).GetResponseAsync(cancellationToken);

        /// <summary>
        /// This joins the application value with paging. All three property names go to FromPattern
        /// as written.
        /// </summary>
        private AutoWebServiceRequest<GetForCurrentUser> DoGetForCurrentUser(string application,
            int offset, int limit) =>
            CreateRequest<GetForCurrentUser>("registrations", new { application, offset, limit });

        /// <summary>
        /// This endpoint is used to update the registration in the system with the new
        /// Push Notification channel or Event filter.
        /// </summary>
        public Edit Edit(string registrationId, RegistrationDto registrationDto) =>
            DoEdit(registrationId, registrationDto).GetResponse();

        /// <summary>
        /// This endpoint is used to update the registration in the system with the new
        /// Push Notification channel or Event filter.
        /// </summary>
        public Task<Edit> EditAsync(string registrationId, RegistrationDto registrationDto,
            CancellationToken cancellationToken = default) =>
            DoEdit(registrationId, registrationDto).GetResponseAsync(cancellationToken);

        /// <summary>
        /// Edit is a POST to the "/edit" sub-path, not a PUT on the registration itself. The id
        /// goes in the path and the DTO goes in the JSON body.
        /// </summary>
        private AutoWebServiceRequest<Edit> DoEdit(string registrationId, RegistrationDto registrationDto) =>
            CreateRequest<Edit>("registrations/{registrationId}/edit", new { registrationId })
                .WithPostMethod().WithJsonContent(registrationDto, JsonOutputSettings);
    }
}
