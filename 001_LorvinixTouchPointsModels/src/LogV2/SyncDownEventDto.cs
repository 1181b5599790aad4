using System;

namespace Lorvinix.TouchPoints.Models.LogV2
{
    /// <summary>
    /// DTO to capture sync down diagnostics from Now application following sync down operations.
    /// </summary> 
    public sealed class SyncDownEventDto
    {
        /// <summary>
        /// The kind of event being logged, such as "syncDown" or "syncUp".
        /// </summary>
        public string Kind { get; set; }

        /// <summary>
        /// The user id who generated the event, or 0 if not applicable.
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// The id of the client that generated the event.
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// The unique id associated with the device's current registration.
        /// </summary>
        public string RegistrationId { get; set; }

        /// <summary>
        /// Whether the sync down event was a partial synchronization.
        /// </summary>
        public bool Partial { get; set; }

        /// <summary>
        /// The date of the last successful full sync down seen by the client.
        /// </summary>
        public string ClientMilestone { get; set; }

        /// <summary>
        /// The current response milestone.
        /// </summary>
        public string ResponseMilestone { get; set; }

        /// <summary>
        /// The number of items sent in the response.
        /// </summary>
        public int ItemCount { get; set; }

        /// <summary>
        /// The number of upload results sent in the response.
        /// </summary>
        public int UploadResultCount { get; set; }

        /// <summary>
        /// The user agent of the client.
        /// </summary>
        public string UserAgent { get; set; }

        /// <summary>
        /// The IP address of the client.
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// The size of the overall response, in bytes.
        /// </summary>
        public int PayloadSize { get; set; }

        /// <summary>
        /// The time the request and serialization took, in milliseconds.
        /// </summary>
        public long ElapsedMilliseconds { get; set; }

        /// <summary>
        /// The time of the event.
        /// </summary>
        public DateTime Date { get; set; }
    }
}
