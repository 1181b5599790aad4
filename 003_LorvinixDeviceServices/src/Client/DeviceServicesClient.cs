/*
 * Entry point that groups five request objects, one per service area, each built from the same
 * base URI and the same settings instance. The two shorter constructors chain to the full one and
 * take the base URI from the application settings. The parameterless one also passes a fresh
 * settings object with every member unset. The full constructor validates before building
 * anything, so a failed check leaves no half-built client.
 */
using System;

using Lorvinix.DeviceServices.Client.Request;

using ClientProperties = Lorvinix.DeviceServices.Client.Properties.Settings;

namespace Lorvinix.DeviceServices.Client
{
    public class DeviceServicesClient
    {
        public DeviceServicesClient()
            : this(ClientProperties.Default.BaseUri, new DeviceServicesClientSettings())
        {
        }

        public DeviceServicesClient(DeviceServicesClientSettings settings)
            : this(ClientProperties.Default.BaseUri, settings)
        {
        }

        public DeviceServicesClient(Uri baseUri, DeviceServicesClientSettings settings)
        {
            if (baseUri == null) throw new ArgumentNullException(nameof(baseUri));
            if (settings == null) throw new ArgumentNullException(nameof(settings));
            // RequestSettings and RequestSettingsCreator are exclusive; either one alone, or
            // neither, passes this check.
            if (settings.RequestSettings != null && settings.RequestSettingsCreator != null) throw new ArgumentException($"Only one of {nameof(settings.RequestSettings)} and {nameof(settings.RequestSettingsCreator)} may be set.", nameof(settings));

            AdminRegistrations = new AdminRegistrationRequest(baseUri, settings);
            Applications = new ApplicationRequest(baseUri, settings);
            Devices = new DeviceRequest(baseUri, settings);
            Platforms = new PlatformRequest(baseUri, settings);
            Registrations = new RegistrationRequest(baseUri, settings);
        }

        public AdminRegistrationRequest AdminRegistrations { get; private set; }

        public ApplicationRequest Applications { get; private set; }

        public DeviceRequest Devices { get; private set; }

        public PlatformRequest Platforms { get; private set; }

        public RegistrationRequest Registrations { get; private set; }
    }
}
