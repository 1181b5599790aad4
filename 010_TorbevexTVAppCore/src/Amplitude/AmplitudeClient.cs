/*
 * Events are built from shared static state: the app sets the version, user agent, user,
 * subscriptions and device fields. Each SubmitEvent call reads their values at that moment and
 * resolves AmplitudeClientId from the IoC container for the device id. Any field not yet set goes
 * out as JSON null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text;
using Libronix.Utility.Logging;
using Lorvinix.Mobile;
using MvvmCross;
using Newtonsoft.Json;

namespace Torbevex.TVApp.Core.Amplitude
{
	/// <summary>
	/// Sends product analytics events: each event carries the device, app, user and subscription
	/// fields set here and is POSTed as JSON to the analytics endpoint of the current service kind.
	/// Sending is fire-and-forget; a failure is only logged.
	/// </summary>
	public static class AmplitudeClient
	{
		public static string ApplicationVersion { get; set; }

		/// <summary>
		/// When null, no User-Agent header is added and the HttpClient default applies.
		/// </summary>
		public static string UserAgent { get; set; }

		/// <summary>
		/// Null while signed out.
		/// </summary>
		public static int? CurrentUserId { get; set; }

		/// <summary>
		/// Null while signed out; sent as a user property.
		/// </summary>
		public static IEnumerable<string> Subscriptions { get; set; }

		/// <summary>
		/// Each event reads these five device fields when it is sent, so a value set later only
		/// reaches events sent after it.
		/// </summary>
		public static void SetPlatform(string platform) => s_platform = platform;

		public static void SetOperatingSystem(string operatingSystem) => s_operatingSystem = operatingSystem;

		public static void SetOperatingSystemVersion(string operatingSystemVersion) => s_operatingSystemVersion = operatingSystemVersion;

		public static void SetDeviceModel(string deviceModel) => s_deviceModel = deviceModel;

		public static void SetDeviceManufacturer(string deviceManufacturer) => s_deviceManufacturer = deviceManufacturer;

		/// <summary>
		/// The properties may be null.
		/// </summary>
		public static async void SubmitEvent(string eventName, Dictionary<string, object> eventProperties)
		{
			// Callers of an async void method cannot await it or see its exceptions, so this catch
			// is the only place a failed resolve, URI lookup, serialization or send ends up.
			try
			{
				// The time is Unix milliseconds, so one second after the epoch becomes 1000.
				var analyticsEvent = new Dictionary<string, object>
				{
					{ "event_type", eventName },
					{ "time", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
					{ "device_id", Mvx.IoCProvider.Resolve<AmplitudeClientId>().DeviceId },
					{ "user_id", CurrentUserId?.ToString(CultureInfo.InvariantCulture) },
					{ "app_version", ApplicationVersion },
					{ "platform", s_platform },
					{ "os_name", s_operatingSystem },
					{ "os_version", s_operatingSystemVersion },
					{ "device_model", s_deviceModel },
					{ "device_manufacturer", s_deviceManufacturer },
					{ "event_properties", eventProperties },
					{ "user_properties", new Dictionary<string, object> { { "Subscriptions", Subscriptions } } },
				};

				using (var request = new HttpRequestMessage(HttpMethod.Post, ServiceEndpointUtility.GetConfigurationUri(c_baseUriKey, c_eventsPath)))
				{
					request.Content = new StringContent(JsonConvert.SerializeObject(analyticsEvent), Encoding.UTF8, "application/json");
					// TryAddWithoutValidation sends an agent string even when it does not fit the
					// header grammar, rather than throwing.
					if (UserAgent != null)
						request.Headers.TryAddWithoutValidation("User-Agent", UserAgent);

					// ConfigureAwait(false) lets the status check and logging run off the caller's
					// context, such as the UI thread.
					using (var response = await s_httpClient.SendAsync(request).ConfigureAwait(false))
					{
						// A refused event is only logged with its status code and is not retried.
						if (!response.IsSuccessStatusCode)
							Log.Error("Analytics event {0} was refused: {1}", eventName, (int) response.StatusCode);
					}
				}
			}
			catch (Exception e)
			{
				Log.Error("Error sending analytics event {0}: {1}", eventName, e);
			}
		}

		private const string c_baseUriKey = "AnalyticsBaseUri";
		private const string c_eventsPath = "events";

		private static readonly Logger Log = LogManager.GetLogger(nameof(AmplitudeClient));
		/// <summary>
		/// One client is shared by every send. A send that passes 30 seconds is cancelled, and that
		/// error reaches the catch.
		/// </summary>
		private static readonly HttpClient s_httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		private static string s_platform;
		private static string s_operatingSystem;
		private static string s_operatingSystemVersion;
		private static string s_deviceModel;
		private static string s_deviceManufacturer;
	}
}
