using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Lorvinix.TouchPoints.Models.LogV2
{
    /// <summary>
    /// DTO to capture Now log events with registration events from TouchPoints API.
    /// </summary>
    public sealed class EventWithRegistrationDto
    {
        /// <summary>
        /// Create a basic data transfer object to post a log events V2.
        /// </summary>
        public EventWithRegistrationDto()
        {
            // The default Date is the current UTC time with a zero offset. A deserialized payload
            // replaces it only when it carries Date; otherwise the receive time stands in for the
            // event time. DeviceName is sent and read under the name "DeviceId", so renaming the
            // property leaves the wire format unchanged.
            this.Date = DateTimeOffset.UtcNow;
        }

        /// <summary>
        /// The type of event being logged.
        /// </summary>
        public string EventType { get; set; }

        /// <summary>
        /// The date and time the event occurred.
        /// </summary>
        public DateTimeOffset Date { get; set; }

        /// <summary>
        /// The device the event occurred on.
        /// </summary>
        [JsonProperty("DeviceId")]
        public string DeviceName { get; set; }

        /// <summary>
        /// The client identifier associated with the event.
        /// </summary>
        public string RegistrationId { get; set; }

        /// <summary>
        /// Extended Data assciated with the event.
        /// </summary>
        [JsonConverter(typeof(EventDataJsonConverter))]
        public Dictionary<string, object> Data { get; set; }

        /// <summary>
        /// Indicates the LorvinixUserId associated to the device.
        /// </summary>
        public int? UserId { get; set; }
    }
}
