/*
 * Registration record tying an application and its version to a device, optionally embedding the
 * full DeviceDto beside its DeviceId.
 */
using System;
using System.Runtime.Serialization;

namespace Lorvinix.DeviceServices.Models
{
    [DataContract]
    public class RegistrationDto
    {
        [DataMember(IsRequired = false)]
        public string Application { get; set; }

        [DataMember(IsRequired = false)]
        public string ApplicationVersion { get; set; }

        [DataMember(IsRequired = false)]
        public DateTime? DateCreated { get; set; }

        [DataMember(IsRequired = false)]
        public DateTime? DateModified { get; set; }

        [DataMember(IsRequired = false)]
        public DeviceDto Device { get; set; }

        /// <summary>
        /// The only required member: under DataContract rules, reading a registration without
        /// DeviceId fails instead of leaving it null.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string DeviceId { get; set; }

        [DataMember(IsRequired = false)]
        public string Id { get; set; }

        [DataMember(IsRequired = false)]
        public string NotificationToken { get; set; }
    }
}
