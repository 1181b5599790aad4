/*
 * Response of GetSubscriptionsAsync, with its payload in OK.
 */
namespace Torbevex.TVApi.Client;

public sealed class GetSubscriptionsResponseDto
{
    public SubscriptionsResultSetDto? OK { get; set; }
}
