/*
 * Wraps the application names returned by the application listing.
 */
using System.Collections.Generic;

namespace Lorvinix.DeviceServices.Models
{
    public class ApplicationCollectionDto
    {
        public IEnumerable<string> Applications { get; set; }
    }
}
