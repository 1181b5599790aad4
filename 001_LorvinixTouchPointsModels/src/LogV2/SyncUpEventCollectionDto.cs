using System.Collections.ObjectModel;

namespace Lorvinix.TouchPoints.Models.LogV2
{
    /// <summary>
    /// DTO to capture sync up diagnostics from Now application following sync up operations.
    /// </summary>
    public sealed class SyncUpEventCollectionDto
    {
        /// <summary>
        /// Sync up events which happened client side.
        /// </summary>
        public ReadOnlyCollection<SyncUpEventDto> Stats { get; set; }
    }
}
