/*
 * Response of SetRatingAsync, holding only an Accepted flag.
 */
namespace Torbevex.TVApi.Client;

public sealed class UpdateRatingResponse
{
    public bool Accepted { get; set; }
}
