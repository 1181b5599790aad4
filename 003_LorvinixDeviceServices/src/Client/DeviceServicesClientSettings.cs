using System;

using Libronix.Utility.Json;
using Libronix.Utility.Net;

namespace Lorvinix.DeviceServices.Client
{
    /// <summary>
    /// Options shared by every request object that a DeviceServicesClient creates.
    /// </summary>
    public class DeviceServicesClientSettings
    {
        /// <summary>
        /// Settings to apply for every request. Can not be set if <see cref="RequestSettingsCreator"/> is set.
        /// </summary>
        public WebServiceRequestSettings RequestSettings { get; set; }

        /// <summary>
        /// Method that is executed to create settings for each request. Can not be set if <see cref="RequestSettings"/> is set.
        /// </summary>
        public Func<WebServiceRequestSettings> RequestSettingsCreator { get; set; }

        /// <summary>
        /// Settings used when reading JSON responses. Null leaves the choice to the request
        /// objects.
        /// </summary>
        public JsonInputSettings JsonInputSettings { get; set; }

        /// <summary>
        /// Passed when request bodies are written as JSON, for example on device create and edit.
        /// </summary>
        public JsonOutputSettings JsonOutputSettings { get; set; }
    }
}
