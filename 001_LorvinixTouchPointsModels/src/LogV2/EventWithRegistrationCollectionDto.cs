using System.Collections.Generic;

namespace Lorvinix.TouchPoints.Models.LogV2
{
    /// <summary>
    /// A log now collection containing registration dto for each event
    /// </summary>
    public sealed class EventWithRegistrationCollectionDto
    {
        /// <summary>
        /// Create a basic data transfer object to post a log events V2 collection.
        /// </summary>
        public IEnumerable<EventWithRegistrationDto> Events { get; set; }
    }
}
