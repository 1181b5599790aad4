/*
 * Page of items plus a NextPage value for the next page.
 */
using System.Collections.Generic;

namespace Torbevex.TVApi.Client;

public sealed class ItemsResutSetDto
{
    public List<ItemDto>? Items { get; set; }
    public string? NextPage { get; set; }
}
