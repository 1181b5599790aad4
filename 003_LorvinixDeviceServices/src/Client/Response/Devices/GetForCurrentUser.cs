/*
 * Result of the current user's device listing; OK holds one page as a DeviceCollectionDto.
 */
using Libronix.Utility.Json.Web;

using Lorvinix.DeviceServices.Models;

namespace Lorvinix.DeviceServices.Client.Response.Devices
{
    public sealed class GetForCurrentUser : DeviceServicesResponseBase
    {
        public DeviceCollectionDto OK { get; private set; }
    }
}
