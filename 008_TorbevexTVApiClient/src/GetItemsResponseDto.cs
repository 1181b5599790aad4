/*
 * Response of the item list and search calls, with a NotFound flag.
 */
namespace Torbevex.TVApi.Client;

public sealed class GetItemsResponseDto
{
    public ItemsResutSetDto? OK { get; set; }
    public bool NotFound { get; set; }
}
