/*
 * Response of SetProgressAsync, holding only a NoContent flag.
 */
namespace Torbevex.TVApi.Client;

public sealed class UpdateProgressResponse
{
    public bool NoContent { get; set; }
}
