using System;
using System.Threading.Tasks;
using Libronix.Utility;
using Libronix.Utility.Json.Web;

namespace Lorvinix.Mobile.Update
{
    /// <summary>
    /// A client used to contact the update service
    /// </summary>
    public sealed class UpdateServiceClient
    {
        /// <summary>
        /// Initializes a new instance of the UpdateServiceClient class
        /// </summary>
        /// <param name="channelUriPattern">The url pattern used to discover update information for a channel</param>
        public UpdateServiceClient(string channelUriPattern)
        {
            m_channelUriPattern = channelUriPattern;
        }

        /// <summary>
        /// Get the available updates for a channel
        /// </summary>
        /// <param name="channelName">The name of the channel to get update info for</param>
        public async Task<ChannelDto> GetChannel(string channelName)
        {
            // The channel name replaces {channel} in the pattern to form the request address.
            Uri uri = UriUtility.FromPattern(m_channelUriPattern, new { channel = channelName });
            var request = new AutoWebServiceRequest<GetChannelResponse>(uri);
            GetChannelResponse response = await request.GetResponseAsync();
            // Only a successful response carries a channel; when the response has no OK payload
            // the result is null, which callers treat as nothing to report.
            return response.OK;
        }

        private readonly string m_channelUriPattern;
    }
}
