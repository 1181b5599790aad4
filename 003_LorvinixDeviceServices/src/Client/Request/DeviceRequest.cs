/*
 * Device operations: create, delete, fetch by id, page through the current user's devices, and
 * edit. Each public pair shares one private Do method that builds a new request per call. The
 * blocking form calls GetResponse and the async form passes its token to GetResponseAsync. Create
 * and Edit serialize a DeviceDto as the JSON body using the JsonOutputSettings inherited from
 * RequestBase, while the other calls carry only path and argument values.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Libronix.Utility.Json.Web;
using Libronix.Utility.Net;

using Lorvinix.DeviceServices.Client.Response.Devices;
using Lorvinix.DeviceServices.Models;

namespace Lorvinix.DeviceServices.Client.Request
{
    public sealed class DeviceRequest : RequestBase
    {
        public DeviceRequest(Uri baseUri, DeviceServicesClientSettings settings)
            : base(baseUri, settings)
        {
        }

        /// <summary>
        /// The dto is sent as given; nothing here checks it for null or fills in any of its fields.
        /// </summary>
        public Create Create(DeviceDto deviceDto)
        {
            return DoCreate(deviceDto).GetResponse();
        }

        public Task<Create> CreateAsync(DeviceDto deviceDto, CancellationToken cancellationToken = default(CancellationToken))
        {
            return DoCreate(deviceDto).GetResponseAsync(cancellationToken);
        }

        private Libronix.Utility.Json.Web.AutoWebServiceRequest<Create> DoCreate(DeviceDto deviceDto)
        {
            var request = CreateRequest<Create>("devices");

            // Create and GetForCurrentUser share the devices path, so the POST method here is what
            // separates a create from a listing.
            request.WithPostMethod().WithJsonContent(deviceDto, JsonOutputSettings);

            return request;
        }

        public Delete Delete(string deviceId)
        {
            return DoDelete(deviceId).GetResponse();
        }

        public Task<Delete> DeleteAsync(string deviceId, CancellationToken cancellationToken = default(CancellationToken))
        {
            return DoDelete(deviceId).GetResponseAsync(cancellationToken);
        }

        private Libronix.Utility.Json.Web.AutoWebServiceRequest<Delete> DoDelete(string deviceId)
        {
            var arguments = new
            {
                deviceId
            };

            var request = CreateRequest<Delete>("devices/{deviceId}", arguments);

            // GetById builds the same devices/{deviceId} request without a method call; this line
            // is the only difference that makes it a delete.
            request.WithDeleteMethod();

            return request;
        }

        public GetById GetById(string deviceId)
        {
            return DoGetById(deviceId).GetResponse();
        }

        public Task<GetById> GetByIdAsync(string deviceId, CancellationToken cancellationToken = default(CancellationToken))
        {
            return DoGetById(deviceId).GetResponseAsync(cancellationToken);
        }

        private Libronix.Utility.Json.Web.AutoWebServiceRequest<GetById> DoGetById(string deviceId)
        {
            var arguments = new
            {
                deviceId
            };

            return CreateRequest<GetById>("devices/{deviceId}", arguments);
        }

        /// <summary>
        /// Unlike the admin listing, offset and limit are plain ints with defaults, so a value
        /// always goes in; GetForCurrentUser(200) asks for offset 200 and limit 100.
        /// </summary>
        public GetForCurrentUser GetForCurrentUser(int offset = 0, int limit = 100)
        {
            return DoGetForCurrentUser(offset, limit).GetResponse();
        }

        public Task<GetForCurrentUser> GetForCurrentUserAsync(int offset = 0, int limit = 100, CancellationToken cancellationToken = default(CancellationToken))
        {
            return DoGetForCurrentUser(offset, limit).GetResponseAsync(cancellationToken);
        }

        private Libronix.Utility.Json.Web.AutoWebServiceRequest<GetForCurrentUser> DoGetForCurrentUser(int offset, int limit)
        {
            var arguments = new
            {
                offset,
                limit
            };

            return CreateRequest<GetForCurrentUser>("devices", arguments);
        }

        public Edit Edit(string deviceId, DeviceDto deviceDto)
        {
            return DoEdit(deviceId, deviceDto).GetResponse();
        }

        public Task<Edit> EditAsync(string deviceId, DeviceDto deviceDto, CancellationToken cancellationToken = default(CancellationToken))
        {
            return DoEdit(deviceId, deviceDto).GetResponseAsync(cancellationToken);
        }

        private Libronix.Utility.Json.Web.AutoWebServiceRequest<Edit> DoEdit(string deviceId, DeviceDto deviceDto)
        {
            var arguments = new
            {
                deviceId
            };

            // Edits go out as a POST to a distinct edit path rather than reusing
            // devices/{deviceId}, with the id in the path and the changes in the body.
            var request = CreateRequest<Edit>("devices/{deviceId}/edit", arguments);

            request.WithPostMethod().WithJsonContent(deviceDto, JsonOutputSettings);

            return request;
        }
    }
}
