/*
 * Response of GetItemAsync, with the single item in OK.
 */
namespace Torbevex.TVApi.Client;

public sealed class GetItemResponseDto
{
    public ItemDto? OK { get; set; }
}
