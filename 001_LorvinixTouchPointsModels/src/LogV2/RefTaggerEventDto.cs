using System;
using Newtonsoft.Json;

namespace Lorvinix.TouchPoints.Models.LogV2
{
    /// <summary>
    /// DTO to capture RefTagger log events from TouchPoints API.
    /// </summary>
    public sealed class RefTaggerEventDto
    {
        /// <summary>
        /// Create a basic data transfer object to post a log events V2.
        /// </summary>
        public RefTaggerEventDto()
        {
            // Date and ApplicationVersion are marked JsonIgnore, so they never appear in this
            // object's JSON and are never read from it. This local-time default therefore lasts
            // only while the object is in memory, and any consumer must carry those values
            // separately. Version, the counts and the flags are serialized; the counts and flags
            // default to zero or false when absent.
            this.Date = DateTimeOffset.Now;
        }

        /// <summary>
        /// When the Event occurred.
        /// </summary>
        [JsonIgnore]
        public DateTimeOffset Date { get; set; }

        /// <summary>
        /// The version of the RefTagger plugin.
        /// </summary>
        [JsonIgnore]
        public string ApplicationVersion { get; set; }

        /// <summary>
        /// The version of the RefTagger plugin.
        /// </summary>
        public int? Version { get; set; }

        /// <summary>
        /// The URL of the verion loaded in BibleAnalytics.
        /// </summary>
        public string DocumentUrl { get; set; }

        /// <summary>
        /// The number of Scripture citations.
        /// </summary>
        public int ReferenceCount { get; set; }

        /// <summary>
        /// The number of micro-Scripture citations.
        /// </summary>
        public int MicroreferenceCount { get; set; }

        /// <summary>
        /// The Scripture version displayed in tooltips.
        /// </summary>
        public string BibleVersion { get; set; }

        /// <summary>
        /// Does the document use Libronix links?
        /// </summary>
        public bool UsesLibronixLinks { get; set; }

        /// <summary>
        /// Does the document use tooltips?
        /// </summary>
        public bool UsesTooltips { get; set; }
    }
}
