namespace Lorvinix.TouchPoints.Models.Telemetry
{
    /// <summary>
    /// Configuration describing how to send telemetry data.
    /// </summary>
    public sealed class TelemetryConfigurationDto
    {
        /// <summary>
        /// Requests a fraction (between 0.0 and 1.0) of sessions be captured locally and uploaded to TouchPoints.
        /// </summary>
        public double RatioTelemetrySessionsCaptured { get; set; }
    }
}
