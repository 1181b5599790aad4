/*
 * Holds one version-1 log event: device, app and timing fields, plus an extended Data dictionary
 * and an optional user id.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
#pragma warning disable 1591
#pragma warning disable CA1056

namespace Lorvinix.TouchPoints.Models.LogV1
{
    public sealed class EventDto
    {
        public string DeviceId { get; set; }
        public string Application { get; set; }
        public string Version { get; set; }
        public string EventType { get; set; }
        public DateTimeOffset Date { get; set; }
        public string Platform { get; set; }
        public string OperatingSystem { get; set; }
        public string Model { get; set; }
        /// <summary>
        /// Data is written as an array of key/value objects, so {"a":1} goes out as
        /// [{"key":"a","value":1}].
        /// </summary>
        [JsonConverter(typeof(LogV2.EventDataJsonConverter))]
        public Dictionary<string, object> Data { get; set; }
        /// <summary>
        /// Indicates the LorvinixUserId associated to the device.
        /// </summary>
        public int? UserId { get; set; }
    }
}
