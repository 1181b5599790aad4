/*
 * Drives the app through AppRun on TV and on phone, and checks the text the screen dump shows
 * after each step. Most tests skip the intro through StartOnHome, then wait for a row title before
 * acting, because the rows load from the local services after the screen appears. OpenFirstItem
 * opens the first card and waits for a rating bar, the sign that the details are loaded. The
 * sign-in tests use a fresh random e-mail, so each one starts with an empty watchlist.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Browsing the home rows, item details, search and the watchlist, on TV and on phone, as a person does it.
	/// </summary>
	public class BrowseTests
	{
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void HomeShowsTheCatalogueRowsWithoutSignedInRowsOrWatchlist(bool tv)
		{
			using var app = StartOnHome(tv);

			var home = app.WaitFor("\"Live\"");
			Assert.Contains("\"Featured\"", home);
			Assert.Contains("\"Series\"", home);
			// Signed out, the TV shows a Sign In card among its rows, while the phone shows cover
			// images.
			Assert.Contains(tv ? "ImageCardView \"Sign In\"" : "#CoverImage", home);
			Assert.DoesNotContain("Recently Watched", home);
			Assert.DoesNotContain("My Watchlist", home);

			var details = OpenFirstItem(app, tv);
			// Signed out, the details offer no watchlist button.
			Assert.DoesNotContain("Watchlist", details);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void HomeShowsTheLoadingErrorWhenTheServicesDoNotAnswer(bool tv)
		{
			// With debug endpoints off, the app uses its public endpoints, which do not answer in
			// this run, so home shows the loading error instead of rows.
			using var app = AppRun.Start(tv, debugEndpoints: false);
			app.Do(tv ? "click Skip" : "click introSkipButton");

			var home = app.WaitFor("could not be loaded");

			Assert.Contains("The content could not be loaded. Please try again later.", home);
			Assert.DoesNotContain("Featured", home);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void SelectingAnItemOpensItsDetailsAndASeriesShowsItsEpisodesBySection(bool tv)
		{
			using var app = StartOnHome(tv);
			app.WaitFor("\"Live\"");

			var details = OpenFirstItem(app, tv);
			Assert.Contains("\"Morning Light\"", details);
			Assert.Contains("\"30m\"", details);
			Assert.Contains("\"A quiet walk through a waking city.\"", details);

			app.Do("key back");
			app.WaitFor("\"Live\"");
			// Index 3 picks the fourth phone cover; on TV it is the first card of the Series row;
			// both open the series with sections.
			app.Do(tv ? "select Series 0" : "click CoverImage[3]");
			var series = app.WaitFor("High Water");
			Assert.Contains("\"River Towns\"", series);
			// Each episode must follow its section header: Arrival after Season 1, The Bridge
			// before Season 2, and High Water after it. The screen text is the failure message.
			Assert.True(series.IndexOf("\"Season 1\"") < series.IndexOf("\"Arrival\"") && series.IndexOf("\"The Bridge\"") < series.IndexOf("\"Season 2\"") && series.IndexOf("\"Season 2\"") < series.IndexOf("\"High Water\""), series);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void SearchFollowsEveryPageShowsNoResultsAndOpensAResult(bool tv)
		{
			using var app = StartOnHome(tv);
			app.WaitFor("\"Live\"");
			app.Do(tv ? "click search_orb" : "click Search");
			var field = tv ? "lb_search_text_editor" : "searchText";

			app.Do("text " + field + " zzz");
			// A query that matches nothing shows the empty-results text.
			Assert.Contains("\"No results found\"", app.WaitFor("No results found"));

			// The search service answers four results a page: the last two come from the second page.
			app.Do("text " + field + " the");
			var results = app.WaitFor("The Busy Garden");
			Assert.Contains("\"The Long Road\"", results);
			Assert.Contains("\"Counting Stars\"", results);
			Assert.DoesNotContain("No results found", results);

			// TV selects row 0, card 0, while the phone clicks the first title; either way the
			// result's details show its description.
			app.Do(tv ? "select 0 0" : "click title");
			Assert.Contains("\"Two friends drive across the plains in winter.\"", app.WaitFor("Two friends"));
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void ASignedInPersonAddsAnItemToTheWatchlistAndRemovesItAgain(bool tv)
		{
			// A new e-mail each run gives a person with an empty watchlist; the sign-in helpers
			// register the person first.
			var email = "browse-" + Guid.NewGuid().ToString("N") + "@example.com";
			using var app = AppRun.Start(tv);
			if (tv)
				app.SignInOnTv(email, "watch-1234");
			else
				app.SignInOnPhone(email, "watch-1234");
			// Recently Watched appears only when signed in, and My Watchlist is absent while the
			// watchlist is empty.
			var home = app.WaitFor("Recently Watched");
			Assert.DoesNotContain("My Watchlist", home);

			OpenFirstItem(app, tv);
			app.WaitFor("Add to Watchlist");
			app.Do(tv ? "click Add to Watchlist" : "click watchlistButton");
			// The button label flips right after the click, with no wait.
			Assert.Contains("Remove from Watchlist", app.Screen());
			app.Do("key back");
			// Back to home reloads the rows, which now include the watchlist row.
			Assert.Contains("\"My Watchlist\"", app.WaitFor("My Watchlist"));

			OpenFirstItem(app, tv);
			app.WaitFor("Remove from Watchlist");
			app.Do(tv ? "click Remove from Watchlist" : "click watchlistButton");
			Assert.Contains("Add to Watchlist", app.Screen());
			app.Do("key back");
			home = app.WaitFor("\"Featured\"");
			// After the removal, the watchlist row is gone again.
			Assert.DoesNotContain("My Watchlist", home);
		}

		[Fact]
		public void BackFromThePhoneDetailsGoesHomeAndBackFromHomeLeavesTheApp()
		{
			using var app = StartOnHome(tv: false);
			app.WaitFor("\"Live\"");
			OpenFirstItem(app, tv: false);

			app.Do("key back");
			// Back from the details returns to the categories fragment; a second back closes the
			// activity, leaving none.
			Assert.Contains("fragment: Torbevex.TVApp.Android.Views.CategoriesFragment", app.WaitFor("\"Live\""));
			app.Do("key back");
			Assert.Contains("activity: none", app.Screen());
		}

		[Fact]
		public void AnotherItemAddedToTheWatchlistOnThePhoneLeavesTheFirstItemsButton()
		{
			var email = "browse-" + Guid.NewGuid().ToString("N") + "@example.com";
			using var app = AppRun.Start(tv: false);
			app.SignInOnPhone(email, "watch-1234");
			app.WaitFor("Recently Watched");
			OpenFirstItem(app, tv: false);
			app.WaitFor("Add to Watchlist");

			// A search from the details opens another item, which goes on the watchlist.
			app.Do("click Search");
			app.Do("text searchText the");
			app.WaitFor("The Long Road");
			// Opening the result replaces the details with the second item, which is then added.
			app.Do("click title");
			app.WaitFor("Add to Watchlist");
			app.Do("click watchlistButton");
			Assert.Contains("Remove from Watchlist", app.Screen());

			app.Do("key back");
			// Two backs return through search to the first item's details, whose button must still
			// offer Add.
			app.Do("key back");
			var first = app.WaitFor("\"Morning Light\"");
			Assert.Contains("Add to Watchlist", first);
			Assert.DoesNotContain("Remove from Watchlist", first);
		}

		private static AppRun StartOnHome(bool tv)
		{
			// The caller owns the returned app and must dispose it.
			var app = AppRun.Start(tv);
			app.Do(tv ? "click Skip" : "click introSkipButton");
			return app;
		}

		/// <summary>Opens Morning Light, the first card (TV: of Featured; phone: of the first row with cards) and waits for its rating.</summary>
		private static string OpenFirstItem(AppRun app, bool tv)
		{
			app.Do(tv ? "select Featured 0" : "click CoverImage");
			var stopwatch = System.Diagnostics.Stopwatch.StartNew();
			string screen;
			// Polls for up to 20 seconds for a rating bar holding 1 to 5, accepting either case in
			// its id. On timeout, the last screen is returned for the caller's asserts to fail on.
			while (!Regex.IsMatch(screen = app.Screen(), "RatingBar #rating[bB]ar rating [1-5]") && stopwatch.Elapsed.TotalSeconds < 20)
				System.Threading.Thread.Sleep(200);
			return screen;
		}
	}
}
