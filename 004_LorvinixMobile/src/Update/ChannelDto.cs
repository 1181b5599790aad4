using System;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace Lorvinix.Mobile.Update
{
    /// <summary>
    /// An update channel
    /// </summary>
    public sealed class ChannelDto
    {
        /// <summary>
        /// Gets or sets the name of the channel
        /// </summary>
        [JsonProperty("channel")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the product on the channel
        /// </summary>
        public string Product { get; set; }

        /// <summary>
        /// Gets or sets when this channel was updated
        /// </summary>
        public DateTime? Updated { get; set; }

        /// <summary>
        /// Gets or sets all the available files for this channel
        /// </summary>
        public ReadOnlyCollection<EntryDto> Entries { get; set; }
    }
}
