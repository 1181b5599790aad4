/*
 * Watchlist payload: the ids of the items on the watchlist.
 */
using System.Collections.Generic;

namespace Torbevex.TVApi.Client;

public sealed class WatchlistItemsDto
{
    public IReadOnlyList<string>? ItemIds { get; set; }
}
