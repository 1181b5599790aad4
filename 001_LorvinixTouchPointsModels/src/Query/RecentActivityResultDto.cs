using Newtonsoft.Json;

namespace Lorvinix.TouchPoints.Models.Query
{
    /// <summary>
    /// DTO to capture recent activity results from TouchPoints API.
    /// </summary>
    public sealed class RecentActivityResultDto
    {
        /// <summary>
        /// The user id of the person.
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// The application id of the event.
        /// </summary>
        public string AppId { get; set; }

        /// <summary>
        /// The version of the application that recored the stat.
        /// </summary>
        public string ApplicationVersion { get; set; }

        /// <summary>
        /// The Platform of the device.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Platform { get; set; }

        /// <summary>
        /// The Operating System used.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string OperatingSystem { get; set; }

        /// <summary>
        /// The time the event occured.
        /// </summary>
        public System.DateTimeOffset Date { get; set; }
    }
}
