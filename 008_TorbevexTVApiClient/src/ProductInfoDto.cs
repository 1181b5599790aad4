/*
 * Purchase details on an item: SKU, storefront, product token and quick-buy price.
 */
namespace Torbevex.TVApi.Client;

public sealed class ProductInfoDto
{
    public string? SkuId { get; set; }
    public string? Storefront { get; set; }
    public string? ProductToken { get; set; }
    public QuickBuyDto? QuickBuy { get; set; }
}
