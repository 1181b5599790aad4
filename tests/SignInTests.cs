/*
 * Covers the app's entry paths on phone and TV by sending AppRun commands and matching the
 * returned screen text. Some tests prepare or change server state directly through AppRun.Register
 * and AppRun.Post. Each test starts its own app run and, through random emails, its own account.
 * One test reuses a finished run's data folder to start a second run that is already signed in.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The start, the intro, signing in and out, registering and development tools, run as a person
	/// runs them.
	/// </summary>
	public class SignInTests
	{
		[Theory]
		[InlineData(true, "click Skip")]
		[InlineData(false, "click introSkipButton")]
		public void SkipOnTheIntroLeadsToTheMainScreen(bool tv, string skip)
		{
			using var app = AppRun.Start(tv);

			app.Do(skip);

			// Skipping leaves the person signed out, so the main screen has Featured but no
			// Recently Watched row.
			var screen = app.WaitFor("Featured");
			Assert.Contains("MainActivity", screen);
			Assert.DoesNotContain("Recently Watched", screen);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void TheStartShowsTheMainScreenToASignedInPerson(bool tv)
		{
			string dataFolder;
			// The first run signs in and is then disposed. A second run started on its data folder
			// goes straight to the main screen with Recently Watched, which shows the sign-in was
			// kept there.
			using (var first = AppRun.Start(tv))
			{
				SignIn(first, tv, NewEmail(), "secret1");
				dataFolder = first.DataFolder;
			}

			using var app = AppRun.Start(tv, dataFolder);

			var screen = app.WaitFor("Recently Watched");
			Assert.Contains("MainActivity", screen);
		}

		[Fact]
		public void SevenTapsOnThePhoneIntroOpenDevelopmentToolsWhereDebugRestartsTheAppOnTheLocalServices()
		{
			using var app = AppRun.Start(tv: false, debugEndpoints: false);
			// Six taps do not reveal the tools link; the seventh tap, just after the assertion,
			// does.
			for (var tap = 1; tap < 7; tap++)
				app.Do("click introMessageTitle");
			Assert.DoesNotContain("introDevelopmentToolsLink", app.Screen());

			app.Do("click introMessageTitle");
			app.Do("click introDevelopmentToolsLink");
			var tools = app.Screen();
			Assert.Contains("DevelopmentToolsActivity", tools);
			// The pattern allows any whitespace between the endpoint label and its current value,
			// Secure.
			Assert.Matches("\"Service endpoint\"\\s+TextView \"Secure\"", tools);
			Assert.Contains("\"Update channel\"", tools);
			Assert.Contains("\"Connectivity\"", tools);

			// Choosing Debug asks for a restart. Confirming it lands on the intro with the tools
			// link still shown, and the home screen then loads.
			app.Do("click Service endpoint");
			app.Do("click Debug");
			Assert.Contains("The app must be restarted.", app.Screen());
			app.Do("click button1");

			var restarted = app.Screen();
			Assert.Contains("Views.IntroActivity", restarted);
			Assert.Contains("introDevelopmentToolsLink", restarted);
			app.Do("click introSkipButton");
			Assert.Contains("Featured", app.WaitFor("Featured"));
		}

		[Fact]
		public void TheTvSignsInByCodeAndTheIntroIsThenDone()
		{
			using var app = AppRun.Start(tv: true);

			// SignInOnTv finishes the code sign-in and returns the screen, whose settings row then
			// offers Sign Out. Going back from there leaves no activity, because the intro is not
			// shown again.
			var screen = app.SignInOnTv(NewEmail(), "secret1");

			Assert.Contains("ImageCardView \"Sign Out\"", screen);
			app.Do("key back");
			Assert.Contains("activity: none", app.Screen());
		}

		[Fact]
		public void AnExpiredTvCodeIsReplacedByANewOne()
		{
			using var app = AppRun.Start(tv: true);
			app.Do("click Sign In >");
			// ShownCode reads the six-character code from the guidance title.
			var code = ShownCode(app.Screen());

			// Expiring the code on the services makes the app show a new one. The loop polls every
			// 200 ms, up to 50 times (about 10 s), until the shown code differs.
			Assert.Equal(204, AppRun.Post("testing/indirectkeys/" + code + "/expire", "{}"));

			var screen = app.Screen();
			for (var wait = 0; wait < 50 && ShownCode(screen) == code; wait++)
			{
				Thread.Sleep(200);
				screen = app.Screen();
			}
			Assert.NotEqual(code, ShownCode(screen));
			Assert.Matches("guidance_title \"[A-Z0-9]{6}\"", screen);
		}

		[Fact]
		public void ThePhoneRefusesAWrongPasswordAndThenSignsIn()
		{
			var email = NewEmail();
			AppRun.Register(email, "secret1");
			using var app = AppRun.Start(tv: false);
			app.Do("click introSignInButton");
			app.Do("text sign_in_email " + email);
			app.Do("text sign_in_password wrong");

			// button1 submits the form. The error dialog's button3 returns to the form with the
			// email kept, so only the password is retyped.
			app.Do("click button1");

			Assert.Contains("Ugh! We could not sign you in that time.", app.Screen());
			app.Do("click button3");
			app.Do("text sign_in_password secret1");
			app.Do("click button1");
			Assert.Contains("Recently Watched", app.WaitFor("Recently Watched"));
		}

		[Fact]
		public void ThePhoneRegistersANewPersonButNotATakenEmail()
		{
			var taken = NewEmail();
			AppRun.Register(taken, "secret1");
			using var app = AppRun.Start(tv: false);
			app.Do("click introRegisterButton");
			app.Do("text sign_in_name New Person");
			app.Do("text sign_in_email " + taken);
			app.Do("text sign_in_password other1");

			// The email was registered beforehand, so this registration is refused. Changing only
			// the email then registers the new person.
			app.Do("click button1");

			Assert.Contains("Ugh! We could not sign you in that time.", app.Screen());
			app.Do("click button3");
			app.Do("text sign_in_email " + NewEmail());
			app.Do("click button1");
			Assert.Contains("Recently Watched", app.WaitFor("Recently Watched"));
		}

		[Fact]
		public void ThePhoneSignInLinksOpenTheBrowserView()
		{
			using var app = AppRun.Start(tv: false);
			app.Do("click introSignInButton");

			app.Do("click sign_in_forgot_password");
			// Each link opens the in-app WebView on a path of the local services, and back returns
			// to the form. button2 closes sign-in so that registering can be opened from the
			// intro.
			Assert.Contains("WebView url " + LocalServices.BaseUri + "auth/passwordreset", app.Screen());
			app.Do("key back");
			app.Do("click button2");
			app.Do("click introRegisterButton");
			app.Do("click Terms and Conditions");
			Assert.Contains("WebView url " + LocalServices.BaseUri + "auth/terms", app.Screen());
			app.Do("key back");
			app.Do("click Privacy Policy");
			Assert.Contains("WebView url " + LocalServices.BaseUri + "auth/privacy", app.Screen());
		}

		[Fact]
		public void ThePhoneSignsOutFromSettingsOnlyOnceConfirmed()
		{
			var email = NewEmail();
			using var app = AppRun.Start(tv: false);
			app.SignInOnPhone(email, "secret1");
			app.Do("click Settings");

			app.Do("click settingsSignInOutButton");
			// button2 cancels the confirmation and keeps the account; button1 later confirms it,
			// after which home lacks the signed-in rows.
			app.Do("click button2");
			Assert.Contains("#settingsAccountText \"" + email + "\"", app.Screen());
			app.Do("click settingsSignInOutButton");
			app.Do("click button1");

			Assert.Contains("#settingsAccountText \"Not signed in\"", app.Screen());
			app.Do("key back");
			var home = app.WaitFor("Featured");
			Assert.DoesNotContain("Recently Watched", home);
			Assert.DoesNotContain("\"Store\"", home);
		}

		[Fact]
		public void TheTvSignsOutFromTheSettingsRow()
		{
			using var app = AppRun.Start(tv: true);
			app.SignInOnTv(NewEmail(), "secret1");

			// Selects the settings row's Sign Out card by its title rather than its position.
			app.Do("select Settings Sign Out");

			var home = app.WaitFor("ImageCardView \"Sign In\"");
			Assert.Contains("Featured", home);
			Assert.DoesNotContain("Recently Watched", home);
			Assert.DoesNotContain("\"Store\"", home);
		}

		[Fact]
		public void CredentialsTheServicesRefuseBringTheTvBackToSignIn()
		{
			var email = NewEmail();
			AppRun.Register(email, "secret1");
			using var app = AppRun.Start(tv: true);
			app.Do("click Sign In >");
			var code = ShownCode(app.Screen());

			// The code is approved and the person's credentials are then withdrawn, so the
			// services answer 401 when the TV registers itself with them.
			AppRun.Post("auth/activate", "{\"Code\":\"" + code + "\",\"Email\":\"" + email + "\",\"Password\":\"secret1\"}");
			AppRun.Post("testing/users/signout", "{\"Email\":\"" + email + "\"}");

			var screen = app.WaitFor("\"Sign In >\"");
			Assert.Contains("Watch, learn and grow", screen);
			// Log is locked because the app run may still be writing to it while the test reads
			// it.
			lock (app.Log)
				Assert.Contains("Authentication lost", app.Log.ToString());
		}

		private static void SignIn(AppRun app, bool tv, string email, string password)
		{
			if (tv)
				app.SignInOnTv(email, password);
			else
				app.SignInOnPhone(email, password);
		}

		/// <summary>
		/// Returns an empty string when no code is shown, because a failed Match yields an empty
		/// group value.
		/// </summary>
		private static string ShownCode(string screen) => Regex.Match(screen, "guidance_title \"([A-Z0-9]{6})\"").Groups[1].Value;

		private static string NewEmail() => "person-" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@example.com";
	}
}
