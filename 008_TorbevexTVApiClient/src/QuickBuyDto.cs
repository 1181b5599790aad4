/*
 * Quick-buy price of a product, as a display string in US dollars.
 */
namespace Torbevex.TVApi.Client;

public sealed class QuickBuyDto
{
    public string? UsDollarDisplayAmount { get; set; }
}
