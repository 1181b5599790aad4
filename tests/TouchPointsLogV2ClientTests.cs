/*
 * Tests the log client against a local loopback server set up with queued replies, then inspects
 * the requests the server recorded. The first test checks that events are posted with the cookie,
 * how event fields are shaped in the JSON body, and that a 500 reply surfaces as an exception. The
 * second checks that request settings supply the Authorization and User-Agent headers and that the
 * reply body becomes the configuration result.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Libronix.Utility.Net;
using Lorvinix.TouchPoints.Models.Base;
using Lorvinix.TouchPoints.Models.LogV2;
using Lorvinix.TouchPoints.V2.Client;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
	public class TouchPointsLogV2ClientTests
	{
		[Fact]
		public void PostsEventsWithTheAuthorizationCookie()
		{
			// The first request gets the 200 reply and the second the 500, so only
			// CreateFullEvents is expected to throw.
			using var server = new LoopbackServer().Reply(200, "true").Reply(500);
			var client = new TouchPointsLogV2Client(server.BaseUri, new Cookie(".ASPXAUTH", "abc", "/", "127.0.0.1"));
			var dto = new EventWithRegistrationDto { EventType = "session", DeviceName = "tv", RegistrationId = "r1", UserId = 5, Data = new Dictionary<string, object> { ["a"] = 1 } };

			client.CreateEvents(new EventWithRegistrationCollectionDto { Events = new[] { dto } });
			var error = Assert.Throws<WebServiceException>(() => client.CreateFullEvents(new FullEventCollectionDto { Events = new FullEventDto[0] }));

			var request = server.Requests[0];
			var sent = (JObject) JObject.Parse(request.Body)["Events"][0];
			Assert.Equal("POST /api/eventswithregistration", request.Method + " " + request.PathAndQuery);
			Assert.Contains(".ASPXAUTH=abc", request.Headers["Cookie"]);
			// The DTO's DeviceName value is sent under the JSON name DeviceId.
			Assert.Equal("tv", (string) sent["DeviceId"]);
			// The Data dictionary is sent as an array of key/value objects, so entry "a" = 1 is
			// read by index.
			Assert.Equal("a", (string) sent["Data"][0]["key"]);
			Assert.Equal(1, (int) sent["Data"][0]["value"]);
			Assert.Equal("/api/fullevents", server.Requests[1].PathAndQuery);
			Assert.Equal(HttpStatusCode.InternalServerError, error.ResponseStatusCode);
		}

		[Fact]
		public void SignsRequestsWithTheSettingsCallback()
		{
			using var server = new LoopbackServer().Reply(200, "0.5");
			var client = new TouchPointsLogV2Client(server.BaseUri, new WebServiceRequestSettings { AuthorizationHeaderCreator = info => "OAuth " + info.Method, UserAgent = "App/3" });

			var configuration = client.GetConfiguration(new ApplicationPropertiesDto { RegistrationId = "r1", EventType = "telemetry" });

			var request = server.Requests[0];
			Assert.Equal("/api/getconfiguration", request.PathAndQuery);
			// The header is whatever the callback returns, here "OAuth " plus the method, so this
			// also shows the request was a POST.
			Assert.Equal("OAuth POST", request.Headers["Authorization"]);
			Assert.Equal("App/3", request.Headers["User-Agent"]);
			Assert.Equal("r1", (string) JObject.Parse(request.Body)["RegistrationId"]);
			// The reply body "0.5" is read as the decimal OK value.
			Assert.Equal(0.5m, configuration.OK);
		}
	}
}
