/*
 * Response for a channel request; UpdateServiceClient returns its OK property as the parsed
 * channel.
 */
using Libronix.Utility.Json.Web;

namespace Lorvinix.Mobile.Update
{
    public sealed class GetChannelResponse : AutoWebServiceResponse
    {
        public ChannelDto OK { get; set; }

        public bool Forbidden { get; set; }

        public bool NotFound { get; set; }
    }
}
