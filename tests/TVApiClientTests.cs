/*
 * Tests TVApiClient against a LoopbackServer. Each test queues canned replies, calls client
 * methods, then checks the recorded requests (method, path and query, headers, JSON body) and how
 * responses become typed results, status flags or an exception. Replies are used in request order,
 * so the queue must match the order of calls.
 */
using System;
using System.Threading.Tasks;
using Libronix.Utility.Net;
using Newtonsoft.Json.Linq;
using Torbevex.TVApi.Client;
using Xunit;

namespace Tests
{
	public class TVApiClientTests
	{
		[Fact]
		public async Task GetItemsSendsQuerySignatureAndUserAgentAndReadsItems()
		{
			// The Unknown property has no matching field, and reading the item must still succeed.
			using var server = new LoopbackServer().Reply(200, "{\"Items\":[{\"Id\":\"7\",\"Title\":\"First\",\"Unknown\":1}],\"NextPage\":\"p2\"}");
			WebServiceRequestInfo seen = null;
			var settings = new WebServiceRequestSettings
			{
				AuthorizationHeaderCreator = info => { seen = info; return "OAuth test"; },
				UserAgent = "TVApp/1.0",
			};
			var client = new TVApiClient(server.BaseUri, settings);

			var response = await client.GetItemsAsync("cat 1", new[] { "Title", "Covers" }, licensedOptions: LicensedOptions.All);

			var request = server.Requests[0];
			Assert.Equal("GET", request.Method);
			// The query shows the client's encoding: a space becomes %20 and the comma joining
			// fields becomes %2C. LicensedOptions.All adds showUnlicensed=true, and limit defaults
			// to 300.
			Assert.Equal("/api/items?categoryId=cat%201&showUnlicensed=true&limit=300&fields=Title%2CCovers", request.PathAndQuery);
			Assert.Equal("OAuth test", request.Headers["Authorization"]);
			Assert.Equal("TVApp/1.0", request.Headers["User-Agent"]);
			Assert.Equal("GET", seen.Method);
			Assert.Equal(request.PathAndQuery, seen.Uri.PathAndQuery);
			Assert.Equal("First", response.OK.Items[0].Title);
			Assert.Equal("p2", response.OK.NextPage);
		}

		[Fact]
		public async Task SearchPagesAndReadsNotFound()
		{
			using var server = new LoopbackServer().Reply(404);
			var client = new TVApiClient(server.BaseUri, new WebServiceRequestSettings());

			var response = await client.GetItemsBySearchQueryAsync("a b", pageToken: "p2", parentCategoryId: "kids");

			// Search sends limit 100 and puts q, page and categoryId in that order. A 404 sets
			// NotFound and leaves OK null instead of throwing.
			Assert.Equal("/api/items/search?q=a%20b&limit=100&page=p2&categoryId=kids", server.Requests[0].PathAndQuery);
			Assert.True(response.NotFound);
			Assert.Null(response.OK);
		}

		[Fact]
		public async Task PostsJsonBodiesAndReadsStatusFlags()
		{
			// The three replies serve the three calls in order: 202 for the rating, 200 for the
			// purchase check and 500 for the watchlist.
			using var server = new LoopbackServer().Reply(202).Reply(200, "{\"Success\":true}").Reply(500, "{}");
			var client = new TVApiClient(server.BaseUri, new WebServiceRequestSettings());

			var rating = await client.SetRatingAsync("7", 4, shareToTorbevex: true);
			var verify = await client.VerifyPurchase("token");
			// A 500 is not turned into a flag; the client throws a WebServiceException that
			// carries the status code.
			var error = await Assert.ThrowsAsync<WebServiceException>(() => client.GetWatchlistItemsAsync());

			Assert.True(rating.Accepted);
			Assert.Equal("POST", server.Requests[0].Method);
			Assert.Equal("/api/items/7/rating", server.Requests[0].PathAndQuery);
			Assert.Equal(4, (int) JObject.Parse(server.Requests[0].Body)["Rating"]);
			Assert.True((bool) JObject.Parse(server.Requests[0].Body)["ShareToTorbevex"]);
			// The long request builds its URI from a pattern with an empty parameter array: no query.
			Assert.Equal("/api/verifyPurchase", server.Requests[1].PathAndQuery);
			Assert.Equal("token", (string) JObject.Parse(server.Requests[1].Body)["ProductToken"]);
			Assert.True(verify.OK.Success);
			Assert.Equal(System.Net.HttpStatusCode.InternalServerError, error.ResponseStatusCode);
		}
	}
}
