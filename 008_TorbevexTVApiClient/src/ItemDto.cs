/*
 * Holds one item returned by the item endpoints. Most members are nullable. Metadata and SubItems
 * stay as raw Json.NET JToken values, so callers read their JSON shape themselves.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Torbevex.TVApi.Client;

public sealed class ItemDto
{
    public string? Id { get; set; }
    public string? Kind { get; set; }
    public string? Title { get; set; }
    public string? Description { get; set; }
    public int? Duration { get; set; }
    public List<CoverDto>? Covers { get; set; }
    public List<FormatDto>? Formats { get; set; }
    public JToken? Metadata { get; set; }
    public JToken? SubItems { get; set; }
    public ProductInfoDto? ProductInfo { get; set; }
    public ProgressDto? Progress { get; set; }
    public string? CurrentSubItem { get; set; }
    public RatingDto? Rating { get; set; }
    public string? LicenseKind { get; set; }
}
