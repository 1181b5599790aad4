/*
 * Pairs a registration id with an event type. With Required.Always, Newtonsoft deserialization
 * throws if either property is missing from the JSON or is set to null.
 */
using Newtonsoft.Json;

namespace Lorvinix.TouchPoints.Models.Base
{
    #pragma warning disable 1591

    #pragma warning disable CA1056 // URI properties should not be strings

    public class ApplicationPropertiesDto
    {
        [JsonProperty(Required = Required.Always)]
        public string RegistrationId { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string EventType { get; set; }
    }

    #pragma warning restore CA1056 // URI properties should not be strings

    #pragma warning restore 1591
}
