using System.Linq;

namespace Lorvinix.TouchPoints.Models.Query
{
    /// <summary>
    /// DTO to capture get app activity count results from TouchPoints API.
    /// </summary>
    public sealed class AppActivityCountResultDto
    {
        /// <summary>
        /// The user id of the person.
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// The application id of the event.
        /// </summary>
        public string AppId { get; set; }

        /// <summary>
        /// The platform of the user.
        /// </summary>
        public string Platform { get; set; }

        /// <summary>
        /// The count.
        /// </summary>
        public long Count { get; set; }
    }
}
