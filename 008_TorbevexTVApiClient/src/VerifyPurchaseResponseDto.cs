/*
 * Response of VerifyPurchase; the Success result is a public field.
 */
namespace Torbevex.TVApi.Client;

public sealed class VerifyPurchaseResponseDto
{
    public VerifyPurchaseResponseValueDto? OK { get; set; }
}

public sealed class VerifyPurchaseResponseValueDto
{
    public bool Success;
}
