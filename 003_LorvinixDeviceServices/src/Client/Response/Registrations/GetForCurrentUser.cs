/*
 * Result of the current user's registration listing; OK holds one page as a
 * RegistrationCollectionDto.
 */
using Libronix.Utility.Json.Web;

using Lorvinix.DeviceServices.Models;

namespace Lorvinix.DeviceServices.Client.Response.Registrations
{
    public sealed class GetForCurrentUser : DeviceServicesResponseBase
    {
        public RegistrationCollectionDto OK { get; private set; }
    }
}
