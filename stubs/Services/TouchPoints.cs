// Stand-in for the touch-points log service (stubs/Services): keeps the events 002's TouchPointsLogV2Client posts and gives them back to tests; not the real service.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Services
{
    public sealed class TouchPoints
    {
        public void Map(IEndpointRouteBuilder api)
        {
            api.MapPost("eventswithregistration", Keep);
            api.MapPost("fullevents", Keep);
            api.MapPost("batch", Keep);
            api.MapPost("getconfiguration", GetConfiguration);
            api.MapGet("events", () =>
            {
                lock (m_events)
                    return Results.Json(m_events.ToList());
            });
        }

        private IResult Keep(EventCollection body)
        {
            if (body.Events == null)
                return Results.Json(new { Message = "Events are required." }, statusCode: StatusCodes.Status400BadRequest);
            lock (m_events)
                m_events.AddRange(body.Events.Select(x => x.Clone()));
            return Results.Json(true);
        }

        /// <summary>
        /// Both properties are required, as the client's DTO marks them; the number answered is the
        /// configuration version, which the client does not read.
        /// </summary>
        private IResult GetConfiguration(ApplicationProperties body)
        {
            if (string.IsNullOrEmpty(body.RegistrationId) || string.IsNullOrEmpty(body.EventType))
                return Results.Json(new { Message = "RegistrationId and EventType are required." }, statusCode: StatusCodes.Status400BadRequest);
            return Results.Json(1m);
        }

        public sealed class EventCollection
        {
            public List<JsonElement> Events { get; set; }
        }

        public sealed class ApplicationProperties
        {
            public string RegistrationId { get; set; }
            public string EventType { get; set; }
        }

        private readonly List<JsonElement> m_events = new List<JsonElement>();
    }
}
