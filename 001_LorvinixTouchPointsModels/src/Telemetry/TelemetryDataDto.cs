using System.Collections.Generic;

namespace Lorvinix.TouchPoints.Models.Telemetry
{
     #pragma warning disable CA1720 // Identifier contains type name

    /// <summary>
    /// Telemetry data to upload for a session.
    /// </summary>
    public sealed class TelemetryDataDto
    {
        /// <summary>
        /// The operations captured during the session.
        /// </summary>
        public List<TelemetryDataPointDto> Operations { get; set; }
    }

    #pragma warning restore CA1720 // Identifier contains type name
}
