/*
 * Request body that CommerceClient.ProcessReceiptAsync fills from its arguments and posts as JSON.
 */
namespace Torbevex.TVApi.Client;

public class ProcessReceiptRequestDto
{
    public string? StorefrontShortName { get; set; }
    public int Sku { get; set; }
    public double PurchaseAmount { get; set; }
    public string? CurrencyCode { get; set; }
    public string? ReceiptData { get; set; }
}
