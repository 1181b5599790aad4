/*
 * Admin delete result; NoContent is a bool since 204 has no body.
 */
using Libronix.Utility.Json.Web;

namespace Lorvinix.DeviceServices.Client.Response.AdminRegistration
{
    public sealed class Delete : DeviceServicesResponseBase
    {
        public bool NoContent { get; private set; }
    }
}
