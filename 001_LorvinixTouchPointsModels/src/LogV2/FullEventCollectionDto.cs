using System.Collections.Generic;

namespace Lorvinix.TouchPoints.Models.LogV2
{
    /// <summary>
    /// A log now collection containing full events
    /// </summary>
    public sealed class FullEventCollectionDto
    {
        /// <summary>
        /// Create a basic data transfer object to post a log events V2 collection.
        /// </summary>
        public IEnumerable<FullEventDto> Events { get; set; }
    }
}
