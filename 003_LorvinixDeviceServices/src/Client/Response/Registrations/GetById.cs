/*
 * Result of fetching one registration by id; OK holds its RegistrationDto.
 */
using Libronix.Utility.Json.Web;

using Lorvinix.DeviceServices.Models;

namespace Lorvinix.DeviceServices.Client.Response.Registrations
{
    public sealed class GetById : DeviceServicesResponseBase
    {
        public RegistrationDto OK { get; private set; }
    }
}
