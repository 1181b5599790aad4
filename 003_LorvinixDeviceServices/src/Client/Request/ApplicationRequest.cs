/*
 * Lists applications through two overloads that hit the same applications path: the parameterless
 * one sends no arguments, while the other adds a canDownloadBooks flag. Each overload has a
 * blocking form that calls GetResponse and an async form that passes the caller's token to
 * GetResponseAsync. Both forms work on a request freshly built by the matching private Do method.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Libronix.Utility.Net;

using Lorvinix.DeviceServices.Client.Response.Applications;

namespace Lorvinix.DeviceServices.Client.Request
{
    public class ApplicationRequest : RequestBase
    {
        public ApplicationRequest(Uri baseUri, DeviceServicesClientSettings settings)
            : base(baseUri, settings)
        {
        }

        public GetApplications GetApplications()
        {
            return DoGetApplications().GetResponse();
        }

        public Task<GetApplications> GetApplicationsAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            return DoGetApplications().GetResponseAsync(cancellationToken);
        }

        private Libronix.Utility.Json.Web.AutoWebServiceRequest<GetApplications> DoGetApplications()
        {
            return CreateRequest<GetApplications>("applications");
        }

        public GetApplications GetApplications(bool canDownloadBooks)
        {
            return DoGetApplications(canDownloadBooks).GetResponse();
        }

        public Task<GetApplications> GetApplicationsAsync(bool canDownloadBooks, CancellationToken cancellationToken = default(CancellationToken))
        {
            return DoGetApplications(canDownloadBooks).GetResponseAsync(cancellationToken);
        }

        private Libronix.Utility.Json.Web.AutoWebServiceRequest<GetApplications> DoGetApplications(bool canDownloadBooks)
        {
            // canDownloadBooks has no placeholder in the path, so it rides only in the arguments
            // object; passing false is still a different call from the parameterless overload,
            // which supplies no arguments object at all.
            var arguments = new
            {
                canDownloadBooks
            };
            return CreateRequest<GetApplications>("applications", arguments);
        }
    }
}
