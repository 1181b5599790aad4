/*
 * Response of QuickBuy, with the purchase result in OK.
 */
namespace Torbevex.TVApi.Client;

public class QuickBuyResponseDto
{
    public QuickBuyResponseInnerDto? OK { get; set; }
}
