/*
 * Response of the three watchlist calls, with the ids in OK.
 */
namespace Torbevex.TVApi.Client;

public sealed class WatchlistItemsResponseDto
{
    public WatchlistItemsDto? OK { get; set; }
}
