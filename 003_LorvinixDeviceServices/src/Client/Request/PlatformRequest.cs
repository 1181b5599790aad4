/*
 * Fetches the list of platforms from the platforms path, with no arguments. The blocking and async
 * methods both go through DoGetPlatforms, which builds a new request on each call. The async form
 * forwards the caller's cancellation token to GetResponseAsync.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Libronix.Utility.Net;

using Lorvinix.DeviceServices.Client.Response.Platforms;

namespace Lorvinix.DeviceServices.Client.Request
{
    public class PlatformRequest : RequestBase
    {
        public PlatformRequest(Uri baseUri, DeviceServicesClientSettings settings)
            : base(baseUri, settings)
        {
        }

        public GetPlatforms GetPlatforms()
        {
            return DoGetPlatforms().GetResponse();
        }

        public Task<GetPlatforms> GetPlatformsAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            return DoGetPlatforms().GetResponseAsync(cancellationToken);
        }

        private Libronix.Utility.Json.Web.AutoWebServiceRequest<GetPlatforms> DoGetPlatforms()
        {
            return CreateRequest<GetPlatforms>("platforms");
        }
    }
}
