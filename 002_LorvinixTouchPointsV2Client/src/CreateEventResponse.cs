/*
 * Holds the OK flag parsed from replies to event-creation posts.
 */
namespace Lorvinix.TouchPoints.V2.Client
{
    public sealed class CreateEventResponse
    {
        public bool OK { get; set; }
    }
}
