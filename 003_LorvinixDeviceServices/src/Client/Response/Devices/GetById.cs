/*
 * Result of fetching one device by id; OK holds its DeviceDto.
 */
using Libronix.Utility.Json.Web;

using Lorvinix.DeviceServices.Models;

namespace Lorvinix.DeviceServices.Client.Response.Devices
{
    public sealed class GetById : DeviceServicesResponseBase
    {
        public DeviceDto OK { get; private set; }
    }
}
