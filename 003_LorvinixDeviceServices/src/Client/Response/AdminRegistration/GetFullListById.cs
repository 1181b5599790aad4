/*
 * Result of an admin user-registrations listing; OK holds the page as a RegistrationCollectionDto.
 */
using Libronix.Utility.Json.Web;

using Lorvinix.DeviceServices.Models;

namespace Lorvinix.DeviceServices.Client.Response.AdminRegistration
{
    public class GetFullListById : DeviceServicesResponseBase
    {
        public RegistrationCollectionDto OK { get; private set; }
    }
}
