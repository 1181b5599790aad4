/*
 * Admin calls on registrations: fetch one in full by id, list a user's registrations in full, and
 * delete one. Each operation is a trio. A private Do method builds a fresh request from a path
 * template and an anonymous arguments object. The public method blocks on GetResponse, and its
 * Async twin hands the same kind of request to GetResponseAsync with the caller's token. Keeping
 * the building in one place means the sync and async forms cannot drift apart.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Libronix.Utility.Net;

using Lorvinix.DeviceServices.Client.Response.AdminRegistration;

namespace Lorvinix.DeviceServices.Client.Request
{
    public sealed class AdminRegistrationRequest : RequestBase
    {
        public AdminRegistrationRequest(Uri baseUri, DeviceServicesClientSettings settings)
            : base(baseUri, settings)
        {
        }

        public GetFullById GetFullById(string registrationId)
        {
            return DoGetFullById(registrationId).GetResponse();
        }

        public Task<GetFullById> GetFullByIdAsync(string registrationId, CancellationToken cancellationToken = default(CancellationToken))
        {
            return DoGetFullById(registrationId).GetResponseAsync(cancellationToken);
        }

        private Libronix.Utility.Json.Web.AutoWebServiceRequest<GetFullById> DoGetFullById(string registrationId)
        {
            // The property name must match the {registrationId} placeholder in the template below.
            var arguments = new
            {
                registrationId
            };

            return CreateRequest<GetFullById>("admin/registrations/{registrationId}/full", arguments);
        }

        public GetFullListById GetFullListByUserId(string userId, string application = null, int? offset = null, int? limit = null)
        {
            return DoGetFullListByUserId(userId, application, offset, limit).GetResponse();
        }

        public Task<GetFullListById> GetFullListByUserIdAsync(string userId, string application = null, int? offset = null, int? limit = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return DoGetFullListByUserId(userId, application, offset, limit).GetResponseAsync(cancellationToken);
        }

        private Libronix.Utility.Json.Web.AutoWebServiceRequest<GetFullListById> DoGetFullListByUserId(string userId, string application = null, int? offset = null, int? limit = null)
        {
            // Every optional argument defaults to null; offset and limit have no placeholder in
            // the template but travel in the same arguments object.
            var arguments = new
            {
                userId,
                application,
                offset,
                limit
            };

            return CreateRequest<GetFullListById>("admin/users/{userId}/registrations/full", arguments);
        }

        public Delete Delete(string registrationId)
        {
            return DoDelete(registrationId).GetResponse();
        }

        public Task<Delete> DeleteAsync(string registrationId, CancellationToken cancellationToken = default(CancellationToken))
        {
            return DoDelete(registrationId).GetResponseAsync(cancellationToken);
        }

        private Libronix.Utility.Json.Web.AutoWebServiceRequest<Delete> DoDelete(string registrationId)
        {
            var arguments = new
            {
                registrationId
            };

            var request = CreateRequest<Delete>("admin/registrations/{registrationId}", arguments);

            // Without this call the request would be built exactly like the fetch calls, which set
            // no method.
            request.WithDeleteMethod();

            return request;
        }
    }
}
