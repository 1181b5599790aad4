/*
 * Response of ProcessReceiptAsync, holding only a NoContent flag.
 */
namespace Torbevex.TVApi.Client;

public class ProcessReceiptResponseDto
{
    public bool NoContent { get; set; }
}
