/*
 * Device create result, with a DeviceDto slot for both a Created and an OK reply.
 */
using Libronix.Utility.Json.Web;

using Lorvinix.DeviceServices.Models;

namespace Lorvinix.DeviceServices.Client.Response.Devices
{
    public sealed class Create : DeviceServicesResponseBase
    {
        public DeviceDto Created { get; private set; }

        public DeviceDto OK { get; private set; }
    }
}
