/*
 * Shared base for every response type here. It adds one DeviceError property per HTTP error status
 * to the authentication response it extends, and derived types add their success properties
 * alongside these.
 */
using Libronix.Utility.Json.Web;

using Lorvinix.DeviceServices.Models;

namespace Lorvinix.DeviceServices.Client.Response
{
    public class DeviceServicesResponseBase : LorvinixAuthenticationWebServiceResponse
    {
        public DeviceError BadRequest { get; protected set; }

        public DeviceError Conflict { get; protected set; }

        public DeviceError Forbidden { get; protected set; }

        public DeviceError InternalServerError { get; protected set; }

        public DeviceError MethodNotAllowed { get; protected set; }

        public DeviceError NotFound { get; protected set; }

        public DeviceError ServiceUnavailable { get; private set; }
    }
}
