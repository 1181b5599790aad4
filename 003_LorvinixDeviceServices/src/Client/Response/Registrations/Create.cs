/*
 * Registration create result, with a RegistrationDto slot for both a Created and an OK reply.
 */
using Libronix.Utility.Json.Web;

using Lorvinix.DeviceServices.Models;

namespace Lorvinix.DeviceServices.Client.Response.Registrations
{
    public sealed class Create : DeviceServicesResponseBase
    {
        public RegistrationDto Created { get; private set; }

        public RegistrationDto OK { get; private set; }
    }
}
