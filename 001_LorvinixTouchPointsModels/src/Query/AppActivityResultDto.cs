using System;
using System.ComponentModel.DataAnnotations;

namespace Lorvinix.TouchPoints.Models.Query
{
    /// <summary>
    /// DTO for API response data.
    /// </summary>
    public sealed class AppActivityResultDto
    {
        /// <summary>
        /// Constructs a new instance of <see cref="AppActivityResultDto"/>.
        /// </summary>
        /// <param name="eventType">The EventType.</param>
        /// <param name="date">The date.</param>
        /// <param name="appId">The AppId.</param>
        /// <param name="appVersion">The AppVersion.</param>
        /// <param name="deviceId">The DeviceId.</param>
        /// <param name="platform">The Platform.</param>
        /// <param name="platformVersion">The PlatformVersion.</param>
        /// <param name="userId">The UserId.</param>
        public AppActivityResultDto(string eventType, DateTimeOffset date, string appId, string appVersion, string deviceId, string platform, string platformVersion, int userId)
        {
            // Every value is assigned only here, because all properties except Date are get-only;
            // a serializer must fill them through this constructor, matching JSON names to
            // parameter names. Date alone keeps a setter and can be changed after construction.
            // UserId is an int, so it is always present even when the caller has no user; Required
            // checks it but cannot catch that case.
            EventType = eventType;
            Date = date;
            AppId = appId;
            AppVersion = appVersion;
            DeviceId = deviceId;
            Platform = platform;
            PlatformVersion = platformVersion;
            UserId = userId;
        }

        /// <summary>
        /// The type of event
        /// </summary>
        [Required]
        public string EventType { get; }

        /// <summary>
        /// The time the event occurred.
        /// </summary>
        [Required]
        public DateTimeOffset Date { get; set; }

        /// <summary>
        /// The application id that recorded the stat.
        /// </summary>
        [Required]
        public string AppId { get; }

        /// <summary>
        /// The user id of the person.
        /// </summary>
        [Required]
        public int UserId { get; }

        /// <summary>
        /// The version of the application that recored the stat.
        /// </summary>
        public string AppVersion { get; }

        /// <summary>
        /// The Device Id.
        /// </summary>
        public string DeviceId { get; }

        /// <summary>
        /// The Platform of the device.
        /// </summary>
        public string Platform { get; }

        /// <summary>
        /// The version of the platform.
        /// </summary>
        public string PlatformVersion { get; }
    }
}
