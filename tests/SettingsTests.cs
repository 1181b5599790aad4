/*
 * Drives the phone and TV builds of the app through AppRun commands and asserts on the screen text
 * that Screen and WaitFor return. Each test makes its own account with a random email. Grants
 * posted to the local services give that account Plus or a purchased item, and the app picks them
 * up through sign-in, a purchase, a restore or a reconnection. The private helpers at the end hide
 * the TV and phone differences in signing in, toggling kids mode and purchasing.
 */
using System;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Settings, kids mode, privacy policy, help, purchase and restore, run as a person runs the app.
	/// Billing answers unpaid; only a test's own grant (POST /testing/grants) gives Plus or an item.
	/// </summary>
	public class SettingsTests
	{
		[Fact]
		public void PhoneSettingsShowAccountVersionHelpPrivacyPolicyAndSignIn()
		{
			using var app = AppRun.Start(tv: false);
			app.Do("click introSkipButton");
			app.Do("click Settings");

			var settings = app.Screen();
			Assert.Contains("#settingsAccountText \"Not signed in\"", settings);
			Assert.Contains("#settingsVersionText \"1.0.0.0\"", settings);
			// SubscriptionTab shows only for an account with Plus, as the last test checks, so a
			// signed-out settings screen lacks it.
			Assert.DoesNotContain("SubscriptionTab", settings);

			app.Do("click settingsHelpButton");
			app.Do("click settingsPrivacyButton");
			var privacy = app.WaitFor("Privacy policy");
			// The policy is both opened as a VIEW intent on an https address and shown in a
			// WebView with the local service's text.
			Assert.Contains("opened: Intent { act=android.intent.action.VIEW dat=https://", privacy);
			Assert.Contains("WebView #web_view text \"Privacy policy This local service", privacy);

			app.Do("key back");
			// While signed out, the sign-in button in settings leads back to the intro activity.
			app.Do("click settingsSignInOutButton");
			Assert.Contains("activity: Torbevex.TVApp.Android.Views.IntroActivity", app.WaitFor("IntroActivity"));
		}

		[Fact]
		public void ThePrivacyPolicyShowsTheLoadingErrorWhenTheServicesDoNotAnswer()
		{
			// With debugEndpoints off the services do not answer. The home screen's load therefore
			// fails first, and its error dialog must be dismissed with button1 before settings can
			// be opened.
			using var app = AppRun.Start(tv: false, debugEndpoints: false);
			app.Do("click introSkipButton");
			app.WaitFor("could not be loaded");
			app.Do("click button1");
			app.Do("click Settings");
			app.Do("click settingsPrivacyButton");

			Assert.Contains("The content could not be loaded. Please try again later.", app.WaitFor("could not be loaded"));
		}

		[Fact]
		public void TvSettingsRowSignsInAndOffersNoKidsModeWithoutPlus()
		{
			using var app = AppRun.Start(tv: true);
			app.Do("click Skip");

			// Signed out, the TV settings row holds a Sign In card and, without Plus, no Kids Mode
			// card. Sign In is the row's first entry, so selecting index 0 opens the intro.
			var home = app.WaitFor("ImageCardView \"Sign In\"");
			Assert.Contains("#row_header \"Settings\"", home);
			Assert.DoesNotContain("Kids Mode", home);

			app.Do("select Settings 0");
			Assert.Contains("activity: Torbevex.TVApp.Android.LeanbackViews.IntroActivity", app.WaitFor("IntroActivity"));
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void KidsModeWithPlusShowsKidsRowsWithoutWatchlistUntilTurnedOff(bool tv)
		{
			var email = NewEmail();
			AppRun.Register(email, "secret1");
			// The 204 shows the grant was stored. The watchlist item is added on the services
			// before the app starts, so the first signed-in home already has My Watchlist.
			Assert.Equal(204, AppRun.Post("testing/grants", "{\"Email\":\"" + email + "\",\"Subscription\":\"PLUS\"}"));
			AddToWatchlist(email, "secret1", "v1001");
			using var app = AppRun.Start(tv);
			SignIn(app, tv, email);
			Assert.Contains("My Watchlist", app.WaitFor("My Watchlist"));

			ToggleKidsMode(app, tv);
			// Kids mode swaps the rows: Stories for Kids appears, while My Watchlist and Featured
			// go away until the second toggle.
			var kids = app.WaitFor("Stories for Kids");
			Assert.Contains("Stories for Kids", kids);
			Assert.DoesNotContain("My Watchlist", kids);
			Assert.DoesNotContain("Featured", kids);

			ToggleKidsMode(app, tv);
			var full = app.WaitFor("Featured");
			// Featured and My Watchlist are each waited for separately, so the check does not
			// depend on which row appears first.
			Assert.Contains("My Watchlist", app.WaitFor("My Watchlist"));
			Assert.DoesNotContain("Stories for Kids", full);
		}

		[Fact]
		public void KidsModeRatesWithoutAskingToShare()
		{
			var email = NewEmail();
			AppRun.Register(email, "secret1");
			AppRun.Post("testing/grants", "{\"Email\":\"" + email + "\",\"Subscription\":\"PLUS\"}");
			using var app = AppRun.Start(tv: true);
			app.SignInOnTv(email, "secret1");
			ToggleKidsMode(app, tv: true);
			app.WaitFor("Stories for Kids");

			app.Do("select 1 0");
			app.WaitFor("\"Rate\"");
			app.Do("click Rate");
			app.Do("text ratingBar 4");
			app.Do("click rateButton");

			// In kids mode the rating is stored as soon as rateButton is pressed, and no share
			// dialog appears.
			var details = app.WaitFor("rating 4/5");
			Assert.Contains("#ratingbar rating 4/5", details);
			Assert.DoesNotContain("dialog:", details);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void UnpaidPurchaseShowsTheErrorAndKeepsTheItemLockedUntilPaid(bool tv)
		{
			var email = NewEmail();
			using var app = AppRun.Start(tv);
			SignIn(app, tv, email);
			app.WaitFor("Store");
			// The Store item opened here is v1003, the item that the later grant unlocks.
			app.Do(tv ? "select Store 0" : "click CoverImage[4]");
			app.WaitFor("Purchase $4.99");

			Purchase(app, tv);
			// Billing answers unpaid, so the first purchase fails. button1 closes the error, and
			// the item still shows its price and no play control.
			var failed = app.WaitFor("The purchase failed");
			Assert.Contains("The purchase failed: The payment was not completed.", failed);
			app.Do("click button1");
			var locked = app.Screen();
			Assert.Contains("Purchase $4.99", locked);
			Assert.DoesNotContain(tv ? "\"Play\"" : "#playButton", locked);

			// Paid on another device: a second purchase of the same item goes through and unlocks it.
			Assert.Equal(204, AppRun.Post("testing/grants", "{\"Email\":\"" + email + "\",\"ItemId\":\"v1003\"}"));
			// After the grant, the same purchase flow succeeds and the play control takes the
			// place of the price.
			Purchase(app, tv);
			var unlocked = app.WaitFor(tv ? "\"Play\"" : "#playButton");
			Assert.DoesNotContain("Purchase $4.99", unlocked);
		}

		[Fact]
		public void RestorePurchasesFailsWithNothingPaidAndUnlocksWhatWasPaid()
		{
			var email = NewEmail();
			using var app = AppRun.Start(tv: false);
			app.SignInOnPhone(email, "secret1");
			app.WaitFor("Store");
			app.Do("click Settings");
			Assert.DoesNotContain("SubscriptionTab", app.WaitFor("settingsRestorePurchasesButton"));

			app.Do("click settingsRestorePurchasesButton");
			// With nothing granted, restore reports failure. After the item grant, the same button
			// reports success, and the home screen then shows the item's price text as OWNED.
			Assert.Contains("Your purchases could not be restored.", app.WaitFor("restored"));
			app.Do("click button1");

			AppRun.Post("testing/grants", "{\"Email\":\"" + email + "\",\"ItemId\":\"v1003\"}");
			app.Do("click settingsRestorePurchasesButton");
			Assert.Contains("Your purchases have been restored.", app.WaitFor("restored"));
			app.Do("click button1");
			app.Do("key back");
			Assert.Contains("#PriceText \"OWNED\"", app.WaitFor("OWNED"));
		}

		[Fact]
		public void PhoneSettingsUnderThePrivacyPolicyTakeAPlusSubscriptionAndKidsModeClosesTheOpenDetails()
		{
			var email = NewEmail();
			using var app = AppRun.Start(tv: false);
			SignIn(app, tv: false, email);
			app.WaitFor("\"Featured\"");

			// An item's details, then settings and the privacy policy over them.
			app.Do("click CoverImage");
			Assert.Contains("ItemDetailsFragment", app.WaitFor("ItemDetailsFragment"));
			app.Do("click Settings");
			app.Do("click settingsPrivacyButton");
			app.WaitFor("Privacy policy");

			// Plus is paid elsewhere; the app reads the subscriptions again in the background when
			// the network comes back.
			Assert.Equal(204, AppRun.Post("testing/grants", "{\"Email\":\"" + email + "\",\"Subscription\":\"PLUS\"}"));
			app.Do("network off");
			app.Do("network on");
			// The fixed three-second sleep leaves time for the background reload before the
			// settings screen is checked for the kids mode switch.
			System.Threading.Thread.Sleep(3000);
			app.Do("key back");
			// The kids mode switch and SubscriptionTab appear only once the app knows about Plus.
			Assert.Contains("#SubscriptionTab", app.WaitFor("settingsKidsModeSwitch"));

			// Kids mode turned on closes the item's details under settings.
			app.Do("click settingsKidsModeSwitch");
			app.Do("key back");
			Assert.Contains("fragment: Torbevex.TVApp.Android.Views.CategoriesFragment", app.WaitFor("Stories for Kids"));
			// Closing the details must not log a NullReferenceException, even though the screen
			// looks right.
			Assert.DoesNotContain("NullReferenceException", app.Log.ToString());
		}

		/// <summary>
		/// Twelve hex digits of a new GUID give each test its own account, so runs do not share
		/// state.
		/// </summary>
		private static string NewEmail() => "settings-" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@example.com";

		private static void SignIn(AppRun app, bool tv, string email)
		{
			if (tv)
				app.SignInOnTv(email, "secret1");
			else
				app.SignInOnPhone(email, "secret1");
		}

		/// <summary>TV: the settings row's kids mode card; phone: the settings screen's switch, then back home.</summary>
		private static void ToggleKidsMode(AppRun app, bool tv)
		{
			if (tv)
			{
				// The Kids Mode card appears only for a Plus account, so it is waited for before
				// selecting it as the second entry of the settings row.
				app.WaitFor("Kids Mode\"");
				app.Do("select Settings 1");
			}
			else
			{
				app.Do("click Settings");
				app.WaitFor("settingsKidsModeSwitch");
				app.Do("click settingsKidsModeSwitch");
				// The phone path goes back to the home screen, so callers can wait for home rows
				// on both platforms.
				app.Do("key back");
			}
		}

		/// <summary>TV: the Purchase action and the confirmation dialog; phone: the purchase button and its confirmation.</summary>
		private static void Purchase(AppRun app, bool tv)
		{
			app.Do(tv ? "click Purchase $4.99" : "click purchaseButton");
			// The second click confirms the purchase: the TV dialog's button is purchaseButton,
			// the phone's is button1.
			app.Do(tv ? "click purchaseButton" : "click button1");
		}

		/// <summary>The person adds an item to the watchlist elsewhere (signed in on the web).</summary>
		private static void AddToWatchlist(string email, string password, string itemId)
		{
			// Both calls share one client and handler, so the watchlist add follows the sign-in on
			// the same client. EnsureSuccessStatusCode makes either failure throw and fail the
			// test.
			using var client = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler()) { BaseAddress = LocalServices.BaseUri };
			var body = new System.Net.Http.StringContent("{\"Email\":\"" + email + "\",\"Password\":\"" + password + "\"}", System.Text.Encoding.UTF8, "application/json");
			client.PostAsync("auth/signin", body).Result.EnsureSuccessStatusCode();
			client.PostAsync("tvapi/v1/watchlist/add?itemIds=" + itemId, null).Result.EnsureSuccessStatusCode();
		}
	}
}
