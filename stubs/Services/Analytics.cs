// Stand-in for the analytics service (stubs/Services): keeps the events the app posts and gives them back to tests; not the real service.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Services
{
    public sealed class Analytics
    {
        public void Map(IEndpointRouteBuilder api)
        {
            api.MapPost("{**path}", Keep);
            api.MapGet("events", () =>
            {
                lock (m_events)
                    return Results.Json(m_events.ToList());
            });
        }

        /// <summary>
        /// A JSON array is kept event by event, as is an object's "events" array; any other object is
        /// kept as one event.
        /// </summary>
        private IResult Keep(JsonElement body)
        {
            var events = body.ValueKind == JsonValueKind.Array ? body.EnumerateArray().ToList()
                : body.ValueKind != JsonValueKind.Object ? null
                : body.EnumerateObject().Where(x => x.NameEquals("events") || x.NameEquals("Events")).Select(x => x.Value).FirstOrDefault() is { ValueKind: JsonValueKind.Array } array ? array.EnumerateArray().ToList()
                : new List<JsonElement> { body };
            if (events == null)
                return Results.Json(new { Message = "Events are sent as JSON objects." }, statusCode: StatusCodes.Status400BadRequest);
            lock (m_events)
                m_events.AddRange(events.Select(x => x.Clone()));
            return Results.Json(new { Accepted = events.Count });
        }

        private readonly List<JsonElement> m_events = new List<JsonElement>();
    }
}
