/*
 * Wraps the platform names returned by the platform listing.
 */
using System.Collections.Generic;

namespace Lorvinix.DeviceServices.Models
{
    public class PlatformCollectionDto
    {
        public IEnumerable<string> Platforms { get; set; }
    }
}
