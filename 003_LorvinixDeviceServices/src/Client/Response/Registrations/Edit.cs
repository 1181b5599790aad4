/*
 * Registration edit result; OK holds the RegistrationDto returned after the edit.
 */
using Libronix.Utility.Json.Web;

using Lorvinix.DeviceServices.Models;

namespace Lorvinix.DeviceServices.Client.Response.Registrations
{
    public sealed class Edit : DeviceServicesResponseBase
    {
        public RegistrationDto OK { get; private set; }
    }
}
