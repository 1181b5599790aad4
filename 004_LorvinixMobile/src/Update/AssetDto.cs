using System;
using System.Collections.ObjectModel;
using Libronix.Utility.Json;

namespace Lorvinix.Mobile.Update
{
    /// <summary>
    /// An asset on an update manifest
    /// </summary>
    public sealed class AssetDto
    {
        /// <summary>
        /// Gets or sets the url for the asset
        /// </summary>
        public Uri Url { get; set; }

        /// <summary>
        /// Gets or sets the type of the asset
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the platform for the asset
        /// </summary>
        public string Platform { get; set; }

        /// <summary>
        /// Gets or sets extra metadata for the asset
        /// </summary>
        public ReadOnlyDictionary<string, object> Extras { get; set; }
    }
}
