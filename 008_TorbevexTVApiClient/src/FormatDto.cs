/*
 * One playable format of an item: its URL and type.
 */
namespace Torbevex.TVApi.Client;

public sealed class FormatDto
{
    public string? Url { get; set; }
    public string? Type { get; set; }
}
