/*
 * Playback progress of an item, read from ItemDto and sent by SetProgressAsync.
 */
namespace Torbevex.TVApi.Client;

public sealed class ProgressDto
{
    public string? Kind { get; set; }
    public int? Value { get; set; }
    public int? StartTime { get; set; }
    public int? Length { get; set; }
    public long? Bitrate { get; set; }
    public string? PlayId { get; set; }
}
