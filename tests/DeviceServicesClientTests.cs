/*
 * Checks the device services client against a local loopback server that answers queued replies in
 * order and records each request. Each test builds a client on the server's base URI and makes
 * calls. It then compares the recorded method, path, headers and body, and the typed responses
 * read back, with the expected values.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Libronix.Utility.Net;
using Lorvinix.DeviceServices.Client;
using Lorvinix.DeviceServices.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
	public class DeviceServicesClientTests
	{
		[Fact]
		public async Task CreatesDeviceWithItsContractAndHeaders()
		{
			// One queued 201 reply: the created device comes back in Created, while OK stays null.
			using var server = new LoopbackServer().Reply(201, "{\"Id\":\"d1\",\"Model\":\"TV\"}");
			var client = new DeviceServicesClient(server.BaseUri, new DeviceServicesClientSettings
			{
				RequestSettings = new WebServiceRequestSettings { AuthorizationHeaderCreator = info => info.Method + " " + info.Uri.AbsolutePath, UserAgent = "App/2" },
			});

			var response = await client.Devices.CreateAsync(new DeviceDto { Model = "TV", Platform = "Android", OperatingSystem = "9", HardwareId = "h" });

			var request = server.Requests[0];
			var body = JObject.Parse(request.Body);
			Assert.Equal("POST /api/devices", request.Method + " " + request.PathAndQuery);
			Assert.Equal("1.0", request.Headers["x-lorvinix-auth-version"]);
			Assert.Equal("POST /api/devices", request.Headers["Authorization"]);
			Assert.Equal("App/2", request.Headers["User-Agent"]);
			Assert.Equal("TV", (string) body["Model"]);
			Assert.Equal("Android", (string) body["Platform"]);
			Assert.Equal("9", (string) body["OperatingSystem"]);
			// Id was never set on the DTO, so it must be left out of the body entirely.
			Assert.Null(body["Id"]);
			Assert.Equal("d1", response.Created.Id);
			Assert.Null(response.OK);
		}

		[Fact]
		public async Task BuildsPathsAndQueriesLeavingNullsOut()
		{
			// Three replies answer the three calls that follow, in order.
			using var server = new LoopbackServer().Reply(200, "{\"Registrations\":[{\"Id\":\"r1\",\"DeviceId\":\"d1\",\"Application\":\"tv\"}],\"Total\":1}").Reply(200).Reply(204);
			var client = new DeviceServicesClient(server.BaseUri, new DeviceServicesClientSettings { RequestSettings = new WebServiceRequestSettings() });

			// Only limit is given, so the other query parameters are left out of the URI.
			var list = await client.AdminRegistrations.GetFullListByUserIdAsync("7", limit: 5);
			await client.Applications.GetApplicationsAsync(false);
			// The space in the id must be percent-encoded as %20 in the path.
			var deleted = await client.Registrations.DeleteAsync("r 1");

			Assert.Equal("/api/admin/users/7/registrations/full?limit=5", server.Requests[0].PathAndQuery);
			Assert.Equal("/api/applications?canDownloadBooks=false", server.Requests[1].PathAndQuery);
			Assert.Equal("DELETE /api/registrations/r%201", server.Requests[2].Method + " " + server.Requests[2].PathAndQuery);
			Assert.Equal("tv", Assert.Single(list.OK.Registrations).Application);
			Assert.True(deleted.NoContent);
		}

		[Fact]
		public async Task ReadsErrorAndAuthenticationResponses()
		{
			using var server = new LoopbackServer()
				.Reply(503, "{\"Message\":\"down\"}")
				.Reply(401, null, ("WWW-Authenticate", "OAuth"), ("Set-Cookie", ".ASPXAUTH=; path=/"));
			var client = new DeviceServicesClient(server.BaseUri, new DeviceServicesClientSettings { RequestSettings = new WebServiceRequestSettings() });

			// A 503 is read into ServiceUnavailable with its message rather than thrown.
			var unavailable = await client.Devices.GetByIdAsync("d1");
			var unauthorized = await client.Platforms.GetPlatformsAsync();

			Assert.Equal("down", unavailable.ServiceUnavailable.Message);
			Assert.Equal(HttpStatusCode.ServiceUnavailable, unavailable.StatusCode);
			Assert.True(unauthorized.Unauthorized);
			Assert.Equal("OAuth", unauthorized.WwwAuthenticate);
			Assert.Contains(".ASPXAUTH=;", unauthorized.SetCookie);
			// CreateException builds an exception that keeps the response's status code.
			Assert.Equal(HttpStatusCode.Unauthorized, unauthorized.CreateException().ResponseStatusCode);
		}
	}
}
