/*
 * JSON body for the items/selectmany POST; ShowUnlicensed is a string, not a bool.
 */
using System.Collections.Generic;

namespace Torbevex.TVApi.Client;

public sealed class ItemsSelectManyRequestDto
{
    public IReadOnlyCollection<string>? Items { get; set; }
    public IReadOnlyCollection<string>? Fields { get; set; }
    public string? ShowUnlicensed { get; set; }
}
