using System.Collections.ObjectModel;

namespace Lorvinix.TouchPoints.Models.LogV2
{
    /// <summary>
    /// DTO Colleciton to capture sync down diagnostics from Now application following sync down operations.
    /// </summary>
    public sealed class SyncDownEventCollectionDto
    {
        /// <summary>
        /// Send collection of sync down now client diagnostics to record sync downs done within the Now Aplication.
        /// </summary>
        public ReadOnlyCollection<SyncDownEventDto> Stats { get; set; }
    }
}
