/*
 * Result of fetching one registration in full; OK holds the returned RegistrationDto.
 */
using Libronix.Utility.Json.Web;

using Lorvinix.DeviceServices.Models;

namespace Lorvinix.DeviceServices.Client.Response.AdminRegistration
{
    public class GetFullById : DeviceServicesResponseBase
    {
        public RegistrationDto OK { get; private set; }
    }
}
