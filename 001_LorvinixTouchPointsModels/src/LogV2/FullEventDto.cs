using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Lorvinix.TouchPoints.Models.LogV2
{
    /// <summary>
    /// DTO to capture Now log events from TouchPoints API.
    /// </summary>
    public sealed class FullEventDto
    {
        /// <summary>
        /// Create a basic data transfer object to post a log events V2.
        /// </summary>
        public FullEventDto()
        {
            // Unlike the registration event, this default uses local time, so the offset written
            // depends on the clock of the machine that creates the object. The value is still a
            // single instant. Code comparing or grouping by Date should use the instant, not the
            // offset. DeviceName travels as "DeviceId", and Data is written by
            // EventDataJsonConverter as a list of key/value objects rather than a JSON object.
            this.Date = DateTimeOffset.Now;
        }

        /// <summary>
        /// Defines the event type.
        /// </summary>
        public string EventType { get; set; }

        /// <summary>
        /// Defines when the Event occurred.
        /// </summary>
        public DateTimeOffset Date { get; set; }

        /// <summary>
        /// The app name.
        /// </summary>
        public string Application { get; set; }

        /// <summary>
        /// The app version.
        /// </summary>
        public string ApplicationVersion { get; set; }

        /// <summary>
        /// The device platform.
        /// </summary>
        public string Platform { get; set; }

        /// <summary>
        /// The OS version.
        /// </summary>
        public string OperatingSystem { get; set; }

        /// <summary>
        /// The device model.
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// The device name.
        /// </summary>
        [JsonProperty("DeviceId")]
        public string DeviceName { get; set; }
        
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
