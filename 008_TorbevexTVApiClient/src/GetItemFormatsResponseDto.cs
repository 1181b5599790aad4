/*
 * Response of GetItemFormatsAsync, with its payload in OK.
 */
namespace Torbevex.TVApi.Client;

public class GetItemFormatsResponseDto
{
    public FormatsResultSetDto? OK { get; set; }
}
