using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lorvinix.TouchPoints.Models.Telemetry
{
    /// <summary>
    /// A data point for a telemetry operation.
    /// </summary>
    public sealed class TelemetryDataPointDto
    {
        /// <summary>
        /// The identifier for the user session that generated this data point.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public Guid SessionId { get; set; }

        /// <summary>
        /// The ordinal position of this data point within the sequence for the session, as a zero-based index.
        /// </summary>
        [JsonProperty("n", Required = Required.Always)]
        public long SequenceNumber { get; set; }

        /// <summary>
        /// The time when this data point was recorded.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public DateTimeOffset Time { get; set; }

        /// <summary>
        /// The crossplatform Stopwatch **elapsed _milliseconds_** for how long the previous telemetry operation took, if known.
        /// </summary>
        /// <remarks>
        /// It is the difference between the previous data point's `Elapsed` value and this one.
        /// </remarks>
        [JsonProperty("elapsed", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? ElapsedMilliseconds { get; set; }

        /// <summary>
        /// The mappings between attribute abbreviated names and raw values.
        /// </summary>
        [JsonProperty("attrib", Required = Required.Always)]
        public JObject Attributes { get; set; }
    }
}
