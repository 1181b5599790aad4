namespace Lorvinix.TouchPoints.Models.Telemetry
{
    /// <summary>
    /// Constants used with telemetry.
    /// </summary>
    public static class TelemetryConstants
    {
        #pragma warning disable CA1720 // Identifier contains type name

        /// <summary>
        /// The pseudo-<see cref="Event.UserId"/> value that indicates an event should be anonymized.
        /// </summary>
        /// <remarks>Events with this UserID will not be stored in database for privacy reasons. 
        /// These events are only used for debug etc</remarks>
        public const int AnonymizeEventUser = -99;

        /// <summary>
        /// The `EventType` value for new telemetry data created as a Global Stats upload.
        /// </summary>
        public const string EventType = "Telemetry";

        #pragma warning restore CA1720 // Identifier contains type name

        /// <summary>
        /// The property name Lorvinix Desktop legacy telemetry uses for <see cref="TelemetryDataDto.Operations"/>.
        /// </summary>
        public const string SerializerKey = "Operations";
    }
}
