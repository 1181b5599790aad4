/*
 * One page of registrations plus nullable Limit, Offset and Total paging values.
 */
using System.Collections.Generic;

namespace Lorvinix.DeviceServices.Models
{
    public class RegistrationCollectionDto
    {
        public int? Limit { get; set; }

        public int? Offset { get; set; }

        public IEnumerable<RegistrationDto> Registrations { get; set; }

        public int? Total { get; set; }
    }
}
