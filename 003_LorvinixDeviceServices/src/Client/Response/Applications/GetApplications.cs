/*
 * Result of either application listing overload; OK holds the names as an
 * ApplicationCollectionDto.
 */
using Libronix.Utility.Json.Web;

using Lorvinix.DeviceServices.Models;

namespace Lorvinix.DeviceServices.Client.Response.Applications
{
    public sealed class GetApplications : DeviceServicesResponseBase
    {
        public ApplicationCollectionDto OK { get; private set; }
    }
}
