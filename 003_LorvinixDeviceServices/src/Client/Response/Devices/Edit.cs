/*
 * Device edit result; OK holds the device as returned after the edit.
 */
using Libronix.Utility.Json.Web;

using Lorvinix.DeviceServices.Models;

namespace Lorvinix.DeviceServices.Client.Response.Devices
{
    public sealed class Edit : DeviceServicesResponseBase
    {
        public DeviceDto OK { get; private set; }
    }
}
