using System;
using System.Collections.ObjectModel;

namespace Lorvinix.Mobile.Update
{
    /// <summary>
    /// A channel update entry
    /// </summary>
    public sealed class EntryDto
    {
        /// <summary>
        /// Gets or sets the version string for this entry
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the display version for this entry
        /// </summary>
        public string DisplayVersion { get; set; }

        /// <summary>
        /// Gets or sets when this entry was updated
        /// </summary>
        public DateTime? Updated { get; set; }

        /// <summary>
        /// Gets or sets the assets for this entry
        /// </summary>
        public ReadOnlyCollection<AssetDto> Assets { get; set; }
    }
}
