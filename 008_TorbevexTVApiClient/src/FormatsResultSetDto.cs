/*
 * Payload holding the format list for an item formats request.
 */
using System.Collections.Generic;

namespace Torbevex.TVApi.Client;

public class FormatsResultSetDto
{
    public List<FormatDto>? Formats { get; set; }
}
