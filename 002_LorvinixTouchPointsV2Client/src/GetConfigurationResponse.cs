namespace Lorvinix.TouchPoints.V2.Client
{
    /// <summary>
    /// Shape of the getconfiguration reply. GetConfiguration does not return it.
    /// </summary>
    public sealed class GetConfigurationResponse
    {
        public decimal OK { get; set; }
    }
}
