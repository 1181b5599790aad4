/*
 * Category entry returned in a GetCategoriesResponseDto list.
 */
namespace Torbevex.TVApi.Client;

public sealed class CategoryDto
{
    public string? Id { get; set; }
    public string? Title { get; set; }
}
