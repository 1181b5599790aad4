/*
 * Device record, used as the JSON body for create and edit and as the device in responses.
 */
using System;
using System.Runtime.Serialization;

namespace Lorvinix.DeviceServices.Models
{
    /// <summary>
    /// Under DataContract rules only DataMember properties take part, and IsRequired = false lets
    /// any of them be absent, leaving it null.
    /// </summary>
    [DataContract]
    public class DeviceDto
    {
        /// <summary>
        /// Nullable so a missing date stays distinguishable from DateTime.MinValue.
        /// </summary>
        [DataMember(IsRequired = false)]
        public DateTime? DateCreated { get; set; }

        [DataMember(IsRequired = false)]
        public DateTime? DateModified { get; set; }

        [DataMember(IsRequired = false)]
        public string DisplayName { get; set; }

        [DataMember(IsRequired = false)]
        public string HardwareId { get; set; }

        [DataMember(IsRequired = false)]
        public string Id { get; set; }

        [DataMember(IsRequired = false)]
        public string Model { get; set; }

        [DataMember(IsRequired = false)]
        public string Name { get; set; }

        [DataMember(IsRequired = false)]
        public string OperatingSystem { get; set; }

        [DataMember(IsRequired = false)]
        public string Platform { get; set; }

        [DataMember(IsRequired = false)]
        public string UserId { get; set; }
    }
}
