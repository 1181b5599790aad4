/*
 * Item rating: average, number of ratings and the user's own rating.
 */
namespace Torbevex.TVApi.Client;

public sealed class RatingDto
{
    public float? Average { get; set; }
    public int? Count { get; set; }
    public int? UserRating { get; set; }
}
