/*
 * Cover image of an item: its URL and pixel size.
 */
namespace Torbevex.TVApi.Client;

public sealed class CoverDto
{
    public string? Url { get; set; }
    public int Width { get; set; }
    public int Height { get; set; }
}
