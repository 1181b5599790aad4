// Stand-in for the device services (stubs/Services): each user's devices and app registrations in memory, as 003's DeviceServicesClient calls them; not the real service.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Services
{
    public sealed class Devices
    {
        public Devices(DeviceData data, Accounts accounts)
        {
            m_data = data;
            m_accounts = accounts;
        }

        public void Map(IEndpointRouteBuilder api)
        {
            api.MapGet("devices", GetDevices);
            api.MapPost("devices", CreateDevice);
            api.MapGet("devices/{deviceId}", GetDevice);
            api.MapDelete("devices/{deviceId}", DeleteDevice);
            api.MapPost("devices/{deviceId}/edit", EditDevice);
            api.MapGet("registrations", GetRegistrations);
            api.MapPost("registrations", CreateRegistration);
            api.MapGet("registrations/{registrationId}", GetRegistration);
            api.MapDelete("registrations/{registrationId}", DeleteRegistration);
            api.MapPost("registrations/{registrationId}/edit", EditRegistration);
            api.MapGet("applications", GetApplications);
            api.MapGet("platforms", () => Results.Json(new { m_data.Platforms }));
            // Any signed-in caller may use the admin calls; this stand-in keeps no roles.
            api.MapGet("admin/registrations/{registrationId}/full", GetFullRegistration);
            api.MapDelete("admin/registrations/{registrationId}", DeleteAnyRegistration);
            api.MapGet("admin/users/{userId}/registrations/full", GetFullRegistrationsOfUser);
        }

        private IResult GetDevices(int? offset, int? limit, HttpRequest request)
        {
            return AsUser(request, userId =>
            {
                var devices = m_devices.Where(x => x.UserId == userId).ToList();
                var start = offset ?? 0;
                var count = limit ?? 100;
                return Results.Json(new { Devices = devices.Skip(start).Take(count).Select(x => x.Copy()).ToList(), Limit = count, Offset = start, Total = devices.Count });
            });
        }

        /// <summary>
        /// A device the user already has with the same hardware id is updated and answered as OK;
        /// otherwise a new device is Created.
        /// </summary>
        private IResult CreateDevice(DeviceDto body, HttpRequest request)
        {
            return AsUser(request, userId =>
            {
                var device = body.HardwareId == null ? null : m_devices.FirstOrDefault(x => x.UserId == userId && x.HardwareId == body.HardwareId);
                if (device != null)
                {
                    Update(device, body);
                    return Results.Json(device.Copy());
                }

                device = body.Copy();
                device.Id = Guid.NewGuid().ToString();
                device.UserId = userId;
                device.DateCreated = device.DateModified = DateTime.UtcNow;
                m_devices.Add(device);
                return Results.Json(device.Copy(), statusCode: StatusCodes.Status201Created);
            });
        }

        private IResult GetDevice(string deviceId, HttpRequest request)
        {
            return AsUser(request, userId => FindDevice(deviceId, userId) is { } device ? Results.Json(device.Copy()) : NotFound("device"));
        }

        private IResult DeleteDevice(string deviceId, HttpRequest request)
        {
            return AsUser(request, userId =>
            {
                var device = FindDevice(deviceId, userId);
                if (device == null)
                    return NotFound("device");
                m_devices.Remove(device);
                m_registrations.RemoveAll(x => x.DeviceId == deviceId);
                return Results.NoContent();
            });
        }

        private IResult EditDevice(string deviceId, DeviceDto body, HttpRequest request)
        {
            return AsUser(request, userId =>
            {
                var device = FindDevice(deviceId, userId);
                if (device == null)
                    return NotFound("device");
                Update(device, body);
                return Results.Json(device.Copy());
            });
        }

        private IResult GetRegistrations(string application, int? offset, int? limit, HttpRequest request)
        {
            return AsUser(request, userId => ListRegistrations(userId, application, offset, limit, false));
        }

        private IResult CreateRegistration(RegistrationDto body, HttpRequest request)
        {
            return AsUser(request, userId =>
            {
                if (FindDevice(body.DeviceId, userId) == null)
                    return Error(StatusCodes.Status400BadRequest, "DeviceId must name one of the user's devices.");
                var registration = body.Copy();
                registration.Device = null;
                registration.Id = Guid.NewGuid().ToString();
                registration.DateCreated = registration.DateModified = DateTime.UtcNow;
                m_registrations.Add(registration);
                return Results.Json(registration.Copy(), statusCode: StatusCodes.Status201Created);
            });
        }

        private IResult GetRegistration(string registrationId, HttpRequest request)
        {
            return AsUser(request, userId => FindRegistration(registrationId, userId) is { } registration ? Results.Json(registration.Copy()) : NotFound("registration"));
        }

        private IResult DeleteRegistration(string registrationId, HttpRequest request)
        {
            return AsUser(request, userId => FindRegistration(registrationId, userId) is { } registration && m_registrations.Remove(registration) ? Results.NoContent() : NotFound("registration"));
        }

        /// <summary>
        /// The version and notification token are replaced as sent (a null token clears it); the device
        /// and application change only when given.
        /// </summary>
        private IResult EditRegistration(string registrationId, RegistrationDto body, HttpRequest request)
        {
            return AsUser(request, userId =>
            {
                var registration = FindRegistration(registrationId, userId);
                if (registration == null)
                    return NotFound("registration");
                if (body.DeviceId != null && FindDevice(body.DeviceId, userId) == null)
                    return Error(StatusCodes.Status400BadRequest, "DeviceId must name one of the user's devices.");
                registration.DeviceId = body.DeviceId ?? registration.DeviceId;
                registration.Application = body.Application ?? registration.Application;
                registration.ApplicationVersion = body.ApplicationVersion;
                registration.NotificationToken = body.NotificationToken;
                registration.DateModified = DateTime.UtcNow;
                return Results.Json(registration.Copy());
            });
        }

        private IResult GetApplications(bool? canDownloadBooks)
        {
            var applications = m_data.Applications.Where(x => canDownloadBooks == null || x.CanDownloadBooks == canDownloadBooks).Select(x => x.Name).ToList();
            return Results.Json(new { Applications = applications });
        }

        private IResult GetFullRegistration(string registrationId, HttpRequest request)
        {
            return AsUser(request, userId =>
            {
                var registration = m_registrations.FirstOrDefault(x => x.Id == registrationId);
                return registration == null ? NotFound("registration") : Results.Json(Full(registration));
            });
        }

        private IResult DeleteAnyRegistration(string registrationId, HttpRequest request)
        {
            return AsUser(request, userId => m_registrations.RemoveAll(x => x.Id == registrationId) > 0 ? Results.NoContent() : NotFound("registration"));
        }

        private IResult GetFullRegistrationsOfUser(string userId, string application, int? offset, int? limit, HttpRequest request)
        {
            return AsUser(request, callerId => ListRegistrations(userId, application, offset, limit, true));
        }

        private IResult ListRegistrations(string userId, string application, int? offset, int? limit, bool full)
        {
            var deviceIds = m_devices.Where(x => x.UserId == userId).Select(x => x.Id).ToHashSet();
            var registrations = m_registrations.Where(x => deviceIds.Contains(x.DeviceId) && (application == null || x.Application == application)).ToList();
            var start = offset ?? 0;
            var count = limit ?? 100;
            var page = registrations.Skip(start).Take(count).Select(x => full ? Full(x) : x.Copy()).ToList();
            return Results.Json(new { Registrations = page, Limit = count, Offset = start, Total = registrations.Count });
        }

        private RegistrationDto Full(RegistrationDto registration)
        {
            var full = registration.Copy();
            full.Device = m_devices.FirstOrDefault(x => x.Id == registration.DeviceId)?.Copy();
            return full;
        }

        /// <summary>
        /// Runs action under the lock for the signed-in caller; anonymous calls are Unauthorized.
        /// </summary>
        private IResult AsUser(HttpRequest request, Func<string, IResult> action)
        {
            var userId = m_accounts.GetUserId(request);
            if (userId == null)
                return Error(StatusCodes.Status401Unauthorized, "The request is not signed by a user.");
            lock (m_lock)
                return action(userId.Value.ToString(CultureInfo.InvariantCulture));
        }

        private DeviceDto FindDevice(string deviceId, string userId)
        {
            return m_devices.FirstOrDefault(x => x.Id == deviceId && x.UserId == userId);
        }

        private RegistrationDto FindRegistration(string registrationId, string userId)
        {
            var registration = m_registrations.FirstOrDefault(x => x.Id == registrationId);
            return registration != null && FindDevice(registration.DeviceId, userId) != null ? registration : null;
        }

        private static void Update(DeviceDto device, DeviceDto changes)
        {
            device.DisplayName = changes.DisplayName ?? device.DisplayName;
            device.HardwareId = changes.HardwareId ?? device.HardwareId;
            device.Model = changes.Model ?? device.Model;
            device.Name = changes.Name ?? device.Name;
            device.OperatingSystem = changes.OperatingSystem ?? device.OperatingSystem;
            device.Platform = changes.Platform ?? device.Platform;
            device.DateModified = DateTime.UtcNow;
        }

        private static IResult NotFound(string what)
        {
            return Error(StatusCodes.Status404NotFound, $"The {what} was not found.");
        }

        private static IResult Error(int statusCode, string message)
        {
            return Results.Json(new { Message = message }, statusCode: statusCode);
        }

        public sealed class DeviceDto
        {
            public DateTime? DateCreated { get; set; }
            public DateTime? DateModified { get; set; }
            public string DisplayName { get; set; }
            public string HardwareId { get; set; }
            public string Id { get; set; }
            public string Model { get; set; }
            public string Name { get; set; }
            public string OperatingSystem { get; set; }
            public string Platform { get; set; }
            public string UserId { get; set; }

            public DeviceDto Copy() => (DeviceDto) MemberwiseClone();
        }

        public sealed class RegistrationDto
        {
            public string Application { get; set; }
            public string ApplicationVersion { get; set; }
            public DateTime? DateCreated { get; set; }
            public DateTime? DateModified { get; set; }
            public DeviceDto Device { get; set; }
            public string DeviceId { get; set; }
            public string Id { get; set; }
            public string NotificationToken { get; set; }

            public RegistrationDto Copy() => (RegistrationDto) MemberwiseClone();
        }

        private readonly object m_lock = new object();
        private readonly DeviceData m_data;
        private readonly Accounts m_accounts;
        private readonly List<DeviceDto> m_devices = new List<DeviceDto>();
        private readonly List<RegistrationDto> m_registrations = new List<RegistrationDto>();
    }
}
