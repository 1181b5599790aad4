using System;

namespace Lorvinix.TouchPoints.Models.LogV2
{
    /// <summary>
    /// Defines the event dto for telemetry on sync up operations.
    /// </summary>
    public sealed class SyncUpEventDto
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
        /// The number of items that were submitted in the sync up event.
        /// </summary>
        public int SubmitCount { get; set; }

        /// <summary>
        /// The number of successful submissions.
        /// </summary>
        public int SuccessCount { get; set; }

        /// <summary>
        /// The number of conflicted submissions.
        /// </summary>
        public int ConflictCount { get; set; }

        /// <summary>
        /// The number of submissions that have an error.
        /// </summary>
        public int ErrorCount { get; set; }

        /// <summary>
        /// The user agent of the client.
        /// </summary>
        public string UserAgent { get; set; }

        /// <summary>
        /// The IP address of the client.
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// The size of the payload, in bytes.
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
