/*
 * One page of devices plus nullable Limit, Offset and Total paging values.
 */
using System.Collections.Generic;

namespace Lorvinix.DeviceServices.Models
{
    public class DeviceCollectionDto
    {
        public IEnumerable<DeviceDto> Devices { get; set; }

        public int? Limit { get; set; }

        public int? Offset { get; set; }

        public int? Total { get; set; }
    }
}
