using System.Collections.Generic;

namespace Lorvinix.TouchPoints.Models.LogV1
{
    /// <summary>
    /// A log now collection containing events
    /// </summary>
    public sealed class EventCollectionDto
    {
        /// <summary>
        /// Create a basic data transfer object to post an event to the Now Log Api.
        /// </summary>
        public IEnumerable<EventDto> Events { get; set; }
    }
}
