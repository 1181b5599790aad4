/*
 * Checks the work the app does without being asked. Each test drives a real app process through
 * AppRun, then reads back what the local services recorded, what the app wrote to standard error,
 * and what the screen shows. Most results are not ready right after an action, because the jobs
 * run in the background, so they are read through Poll, which asks again every 200 ms for up to 20
 * seconds. Each User holds its own cookie-carrying HttpClient, so its registrations are read as
 * that user. Analytics and touch points are read through the shared s_client. Some tests seed a
 * data folder with an unreadable setting before starting the app on it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Libronix.Utility.Data;
using Lorvinix.Mobile;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The jobs the app does by itself: device and push registration, the update check, touch points,
	/// analytics, crash reports and connectivity, seen in what stubs/Services received, the log and the screen.
	/// </summary>
	public class BackgroundJobsTests
	{
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void SigningInRegistersTheDeviceWithItsPushToken(bool tv)
		{
			// A fresh random e-mail means the user has no registrations until this app signs in.
			var user = User.Create();
			using var app = AppRun.Start(tv);

			user.SignIn(app, tv);

			// Registrations waits until at least one registration exists, and Single then also
			// fails if the sign-in registered twice.
			var registration = user.Registrations().Single();
			// Both the TV and the phone run expect the same application name.
			Assert.Equal("torbevextv", registration.GetProperty("Application").GetString());
			Assert.StartsWith("gcm:", registration.GetProperty("NotificationToken").GetString());
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ASignInAfterStartingSignedInRegistersTheNewUser(bool storedDeviceUnreadable)
		{
			var first = User.Create();
			var second = User.Create();
			// Sharing one data folder across both runs makes the second start begin already signed
			// in as the first user.
			var dataFolder = NewDataFolder();
			using (var app = AppRun.Start(tv: false, dataFolder))
			{
				first.SignIn(app, tv: false);
				// Waits for the first user's registration before the app closes, so the counts at
				// the end are not racing the first run.
				first.Registrations();
			}
			// A stored device that can't be read ends the start's registration with an error.
			if (storedDeviceUnreadable)
				StoreUserSetting(dataFolder, first.Id, "DeviceServicesDevice", "{");

			// The second run starts signed in as the first user. With the unreadable stored
			// device, its start-up registration fails, and that error is awaited before signing
			// out.
			using (var app = AppRun.Start(tv: false, dataFolder))
			{
				app.WaitFor("CategoriesFragment");
				if (storedDeviceUnreadable)
					WaitForLog(app, "Error during initialization");
				// Opens Settings, signs out, confirms the dialog with button1, then opens sign-in
				// again for the second user.
				app.Do("click Settings");
				app.Do("click settingsSignInOutButton");
				app.Do("click button1");
				app.Do("click settingsSignInOutButton");
				second.SignIn(app, tv: false);
			}

			// Exactly one registration each: the second user is registered despite a failed
			// start-up registration, and the restart did not register the first user a second
			// time.
			Assert.Single(second.Registrations());
			Assert.Single(first.Registrations());
		}

		[Fact]
		public void TheUpdateCheckOffersANewerVersionOnlyOnTheChosenChannel()
		{
			// The update check runs at start; on the default channel it finds nothing, so no
			// intent has been opened.
			using var app = AppRun.Start(tv: false);
			WaitForLog(app, "No updates available");
			Assert.DoesNotContain("opened:", app.Screen());

			// Seven taps on the intro title reveal the development tools link.
			for (var tap = 0; tap < 7; tap++)
				app.Do("click introMessageTitle");
			app.Do("click introDevelopmentToolsLink");
			app.Do("click Update channel");
			app.Do("click beta");

			// Choosing the beta channel runs the check again, and this time it opens the newer
			// package's download with a VIEW intent.
			Assert.Contains("opened: Intent { act=android.intent.action.VIEW dat=http://127.0.0.1:5080/downloads/files/tvapp-1.1.0.0.apk }", app.WaitFor("tvapp-1.1.0.0.apk"));
		}

		[Fact]
		public void ASessionIsLoggedAsATouchPointOnlyForASignedInUser()
		{
			var user = User.Create();
			var dataFolder = NewDataFolder();
			using (var app = AppRun.Start(tv: false, dataFolder))
			{
				// Before sign-in the session event is skipped, as the log shows; the sign-in then
				// happens in the same run.
				WaitForLog(app, "Not logging event for anonymous user: session");
				user.SignIn(app, tv: false);
			}
			// The registration id is read after the first run so it can be matched against the
			// session event of the next start.
			var registrationId = user.Registrations().Single().GetProperty("Id").GetString();

			using (AppRun.Start(tv: false, dataFolder))
			{
				// The restart begins signed in, so its session becomes a touch point. Events are
				// filtered by user id, so other users' events are ignored. On timeout Poll returns
				// a default JsonElement, and GetProperty below then throws.
				var session = Poll(() => Get(null, "touchpoints/events").EnumerateArray().FirstOrDefault(x => x.GetProperty("UserId").GetInt32() == user.Id));

				Assert.Equal("session", session.GetProperty("EventType").GetString());
				Assert.Equal(registrationId, session.GetProperty("RegistrationId").GetString());
			}
		}

		[Fact]
		public void AnalyticsEventsCarryTheDeviceUserAndSubscriptionAndScreenViewsAreLogged()
		{
			// Granting PLUS makes the subscription show in the user properties of every event
			// checked below.
			var user = User.Create("PLUS");
			using var app = AppRun.Start(tv: false);
			user.SignIn(app, tv: false);

			// Opening the first cover gives the item-viewed event; typing into the search field
			// gives the searched event with its query.
			app.Do("click CoverImage");
			app.Do("click Search");
			app.Do("text searchText light");

			var itemViewed = AnalyticsEvent(user, "Item - Viewed");
			Assert.Equal("[\"PLUS\"]", itemViewed.GetProperty("user_properties").GetProperty("Subscriptions").GetRawText());
			Assert.Equal("Android", itemViewed.GetProperty("platform").GetString());
			Assert.False(string.IsNullOrEmpty(itemViewed.GetProperty("device_id").GetString()));
			Assert.Equal("light", AnalyticsEvent(user, "Search - Searched").GetProperty("event_properties").GetProperty("Query").GetString());
			// The screen view reaches the log as key-value hit fields: user id, item path, title
			// and hit type.
			WaitForLog(app, $"&uid={user.Id}, &dp=/item/v1001, &dt=Morning Light - Torbevex TV, &cd=Morning Light - Torbevex TV, &t=screenview");
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void TheSplashAttachesRaygunOnceAndAnUnhandledErrorIsReportedToIt(bool tv)
		{
			// A stored registration that can't be read fails the session start, which no code catches.
			var dataFolder = NewDataFolder();
			// User id 0 holds the signed-out settings, which this run reads since nobody signs in.
			StoreUserSetting(dataFolder, 0, "DeviceServicesRegistration", "{");
			using var app = AppRun.Start(tv, dataFolder);

			// Skipping the intro reaches MainActivity, whose session start then fails on the bad
			// value.
			app.Do(tv ? "click Skip" : "click introSkipButton");
			app.WaitFor(tv ? "LeanbackViews.MainActivity" : "Views.MainActivity");

			WaitForLog(app, "Raygun (stand-in, not sent)");
			// The crash report line must name a Newtonsoft.Json exception type on the same line,
			// which is the failed parse of the stored value.
			Assert.Matches("Raygun \\(stand-in, not sent\\).*Newtonsoft\\.Json\\.\\w+Exception", app.Log.ToString());
			// Exactly one attach message proves the crash reporter was attached once, not once per
			// screen.
			Assert.Single(Regex.Matches(app.Log.ToString(), "Attaching Raygun"));
		}

		[Fact]
		public void LosingTheNetworkIsShownOnHomeAndRegainingItReloadsTheRows()
		{
			var user = User.Create();
			using var app = AppRun.Start(tv: false);
			user.SignIn(app, tv: false);

			// With the network off, home shows its no-network text at once.
			app.Do("network off");
			Assert.Contains("#categoriesNoNetworkText \"No network connection.\"", app.Screen());
			// The item is added through the services while the app is offline, so the watchlist
			// row can only appear if regaining the network reloads the rows.
			user.Post("tvapi/v1/watchlist/add?itemIds=v1001", null);
			app.Do("network on");

			var screen = app.WaitFor("My Watchlist");
			Assert.Contains("My Watchlist", screen);
			Assert.DoesNotContain("No network connection.", screen);
		}

		/// <summary>
		/// A user of stubs/Services, signed in there with its own cookie (as on another device).
		/// </summary>
		private sealed class User
		{
			public static User Create(string subscription = null)
			{
				LocalServices.Start();
				// Twelve hex characters of a new Guid keep each e-mail unique across runs.
				var user = new User { Email = "jobs-" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@example.com" };
				// Registering through this user's own client stores its cookie there; the id is
				// taken from the response's UserId.
				user.Id = user.Post("auth/users", new { User = new { user.Email, Password = c_password } }).GetProperty("UserId").GetInt32();
				// A null subscription leaves the user without a grant.
				if (subscription != null)
					user.Post("testing/grants", new { user.Email, Subscription = subscription });
				return user;
			}

			public string Email { get; private set; }

			public int Id { get; private set; }

			public void SignIn(AppRun app, bool tv)
			{
				if (tv)
					app.SignInOnTv(Email, c_password);
				else
					app.SignInOnPhone(Email, c_password);
			}

			/// <summary>
			/// The user's app registrations, once the device registered one.
			/// </summary>
			public JsonElement[] Registrations()
			{
				// The lambda returns null for an empty list so Poll keeps asking. After the
				// timeout, Poll gives null and the empty array is returned instead, which makes
				// the callers' Single checks fail.
				return Poll(() => Get(m_client, "devices/v1/registrations").GetProperty("Registrations").EnumerateArray().ToArray() is { Length: > 0 } registrations ? registrations : null) ?? new JsonElement[0];
			}

			public JsonElement Post(string path, object body)
			{
				// A null body posts no content, since the watchlist add needs only its query
				// string.
				using var response = m_client.PostAsync(path, body == null ? null : JsonContent.Create(body)).Result;
				response.EnsureSuccessStatusCode();
				var text = response.Content.ReadAsStringAsync().Result;
				// An empty response body gives a default JsonElement instead of a parse error.
				return text.Length == 0 ? default : JsonDocument.Parse(text).RootElement;
			}

			private const string c_password = "secret12";

			/// <summary>
			/// A cookie container per user keeps each sign-in apart from other users and from
			/// s_client.
			/// </summary>
			private readonly HttpClient m_client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = LocalServices.BaseUri };
		}

		private static JsonElement AnalyticsEvent(User user, string eventType)
		{
			// user_id is compared as a string, the form in which the analytics events carry it.
			return Poll(() => Get(null, "analytics/events").EnumerateArray().FirstOrDefault(x => x.GetProperty("event_type").GetString() == eventType && x.GetProperty("user_id").GetString() == user.Id.ToString()));
		}

		private static JsonElement Get(HttpClient client, string path)
		{
			// A null client means the shared s_client, which carries no sign-in cookie.
			return JsonDocument.Parse((client ?? s_client).GetStringAsync(path).Result).RootElement;
		}

		/// <summary>
		/// Asks again until the answer is there (the jobs run in the background).
		/// </summary>
		private static T Poll<T>(Func<T> get, int seconds = 20)
		{
			var stopwatch = Stopwatch.StartNew();
			while (true)
			{
				var value = get();
				// Returns once the value is neither default nor an empty string, or once time runs
				// out, giving whatever it last got. Since && binds tighter than ||, the timeout
				// alone ends the wait. For bool, the default is false, so WaitForLog waits for
				// true.
				if (!Equals(value, default(T)) && !Equals(value, "") || stopwatch.Elapsed.TotalSeconds > seconds)
					return value;
				Task.Delay(200).Wait();
			}
		}

		private static void WaitForLog(AppRun app, string text)
		{
			Assert.True(Poll(() => app.Log.ToString().Contains(text)), "The log never said: " + text + "\n" + app.Log);
		}

		/// <summary>
		/// A new folder that can be seeded and then handed to several AppRun.Start calls, so runs
		/// share their data.
		/// </summary>
		private static string NewDataFolder() => Path.Combine(Path.GetTempPath(), "tvapp-run-" + Guid.NewGuid().ToString("N"));

		/// <summary>
		/// Stores a value in a user's settings (0: signed out) of another device's data folder.
		/// </summary>
		private static void StoreUserSetting(string dataFolder, int userId, string key, string value)
		{
			// The write runs inside TestDevice.InDataFolder for this folder, so an app started on
			// the folder later reads the value.
			TestDevice.InDataFolder(dataFolder, () =>
			{
				using (var settings = new UserSettings(new UserData(userId)))
					settings.SetStringValue(key, value);
			});
		}

		private sealed class UserData(int userId) : UserDataConnectorProviderFactory
		{
			/// <summary>
			/// Each user's settings go in a local database under Users/&lt;id&gt;; for example,
			/// Users/0 for the signed-out user.
			/// </summary>
			protected override IConnectorProviderFactory CreateConnectorProviderFactory() => ConnectorProviderFactory.CreateLocalStorageDatabaseFactory(Path.Combine("Users", userId.ToString()));
		}

		private static readonly HttpClient s_client = new HttpClient { BaseAddress = LocalServices.BaseUri };
	}
}
