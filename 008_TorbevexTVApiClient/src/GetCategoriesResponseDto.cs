/*
 * Response of GetCategoriesAsync, with the category list in OK.
 */
using System.Collections.Generic;

namespace Torbevex.TVApi.Client;

public sealed class GetCategoriesResponseDto
{
    public List<CategoryDto>? OK { get; set; }
}
