namespace Lorvinix.TouchPoints.V2.Client
{
    /// <summary>
    /// Shape of the getconfiguration reply, which GetConfiguration returns.
    /// </summary>
    public sealed class GetConfigurationResponse
    {
        public decimal OK { get; set; }
    }
}
