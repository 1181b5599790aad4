/*
 * Result of the platform listing; OK holds the names as a PlatformCollectionDto.
 */
using Libronix.Utility.Json.Web;

using Lorvinix.DeviceServices.Models;

namespace Lorvinix.DeviceServices.Client.Response.Platforms
{
    public sealed class GetPlatforms : DeviceServicesResponseBase
    {
        public PlatformCollectionDto OK { get; private set; }
    }
}
