using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Playing a video and keeping its progress, rating and sharing the rating, sharing an item, and cast,
	/// on TV and on phone, as a person does it.
	/// </summary>
	public class PlaybackTests
	{
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void PlayingKeepsTheProgressThatTheDetailsShowAndTheNextPlayResumes(bool tv)
		{
			using var app = StartSignedIn(tv);
			OpenMorningLight(app, tv);

			var video = Play(app, tv);
			Assert.Contains("video http://127.0.0.1:5080/media/v1001.mp4 playing", video);
			// TV: six fast forwards of 10 s; phone: the seek bar to 9 minutes.
			if (tv)
			{
				for (var i = 0; i < 6; i++)
					app.Do("key fastforward");
			}
			else
			{
				app.Do("text seekBar 540000");
			}
			// What is watched after the seek counts; the skipped span does not.
			System.Threading.Thread.Sleep(1500);
			app.Do("key back");

			// 60 s of the 30 minutes is 3 percent; 540 s is 30.
			var details = app.Screen();
			Assert.Contains(tv ? "#container_progress_bar 3/100" : "#progressBar 30/100", details);
			var resumed = Play(app, tv);
			Assert.True(PlayedSeconds(resumed) >= (tv ? 55 : 530), resumed);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void ASeriesPlaysItsEpisodesInOrderAndNextStopsAtOneThatMayNotBeWatched(bool tv)
		{
			using var app = AppRun.Start(tv);
			app.Do(tv ? "click Skip" : "click introSkipButton");
			app.WaitFor("\"Series\"");
			app.Do(tv ? "select Series 0" : "click CoverImage[3]");
			app.WaitFor("High Water");

			Assert.Contains("media/e2101.mp4", Play(app, tv));
			app.Do(tv ? "click Skip next" : "click nextButton");
			Assert.Contains("media/e2102.mp4 playing", app.WaitFor("e2102"));

			// The third episode needs Plus, which a person who has not signed in lacks.
			app.Do(tv ? "click Skip next" : "click nextButton");
			var error = app.WaitFor("can't be loaded");
			Assert.Contains("\"This video can't be loaded.\"", error);
			if (!tv)
			{
				app.Do("click button1");
				Assert.Contains("Views.ItemDetailsFragment", app.WaitFor("ItemDetailsFragment"));
			}
		}

		[Fact]
		public void TheTvsNextEpisodeStartsFromItsBeginning()
		{
			using var app = AppRun.Start(tv: true);
			app.Do("click Skip");
			app.WaitFor("\"Series\"");
			app.Do("select Series 0");
			app.WaitFor("High Water");
			Play(app, tv: true);
			for (var i = 0; i < 3; i++)
				app.Do("key fastforward");

			app.Do("click Skip next");

			var next = app.WaitFor("e2102.mp4 playing");
			Assert.True(PlayedSeconds(next) < 10, next);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void TheEndOfAVideoAsksForARatingAndToShareItAndTheDetailsShowIt(bool tv)
		{
			var email = NewEmail();
			using var app = StartSignedIn(tv, email);
			OpenMorningLight(app, tv);
			Play(app, tv);

			string screen;
			if (tv)
			{
				for (var i = 0; i < 70 && !(screen = app.Screen()).Contains("Rate this video"); i++)
					app.Do("key fastforward");
			}
			else
			{
				app.Do("text seekBar 599000");
			}
			screen = app.WaitFor("Rate this video");
			Assert.Contains("Rate this video", screen);
			app.Do("text ratingBar 2");
			if (tv)
				app.Do("click rateButton");
			Assert.Contains("Share your rating?", app.WaitFor("Share your rating?"));
			app.Do("click Share");

			Assert.Contains(tv ? "#ratingbar rating 2/5" : "#ratingBar rating 2/5", app.WaitFor("rating 2/5"));
			Assert.Contains("{\"ItemId\":\"v1001\",\"Rating\":2,\"Shared\":true}", RatingsOf(email));
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void RatingFromTheDetailsIsKeptUnsharedWhenNotShared(bool tv)
		{
			var email = NewEmail();
			using var app = StartSignedIn(tv, email);
			OpenMorningLight(app, tv);

			if (tv)
			{
				app.Do("click Rate");
				app.Do("text ratingBar 3");
				app.Do("click rateButton");
				app.WaitFor("Share your rating?");
				app.Do("click cancelButton");
			}
			else
			{
				// Opening the details shows the average and sends no rating; the person's change to
				// the rating bar rates at once, without the dialog.
				app.WaitFor("rating 4/5");
				Task.Delay(500).Wait();
				Assert.Equal("[]", RatingsOf(email));
				app.Do("text ratingBar 3");
			}

			var details = app.WaitFor("rating 3/5");
			Assert.Contains("rating 3/5", details);
			Assert.DoesNotContain("dialog:", details);
			Assert.Contains("{\"ItemId\":\"v1001\",\"Rating\":3,\"Shared\":false}", RatingsOf(email));
		}

		[Fact]
		public void PhoneDetailsShareTheItemsLinkAndDescription()
		{
			using var app = AppRun.Start(tv: false);
			app.Do("click introSkipButton");
			app.WaitFor("\"Featured\"");
			OpenMorningLight(app, tv: false);

			app.Do("click Share");

			var shared = app.Screen();
			Assert.Contains("opened: chooser \"https://streaming.example/items/v1001\"", shared);
			Assert.Contains("act=android.intent.action.SEND typ=text/plain", shared);
			Assert.Contains("android.intent.extra.SUBJECT=I think you would enjoy “Morning Light” on streaming.example.", shared);
			Assert.Contains("android.intent.extra.TEXT=https://streaming.example/items/v1001", shared);
		}

		/// <summary>
		/// The cast framework takes its options from the provider the manifest names and the route scan looks for
		/// the same receiver; the stand-in device has no cast device, so the cast button stays hidden and the
		/// video plays on the phone.
		/// </summary>
		[Fact]
		public void PhoneVideoLooksForCastDevicesOfTheAppsReceiverAndPlaysLocallyWithoutOne()
		{
			using var app = AppRun.Start(tv: false);
			app.Do("click introSkipButton");
			app.WaitFor("\"Featured\"");
			OpenMorningLight(app, tv: false);

			var video = Play(app, tv: false);

			Assert.Contains("media/v1001.mp4 playing", video);
			Assert.DoesNotContain("media_route_button", video);
			Assert.DoesNotContain("remotePlaybackLabel", video);
			var log = app.Log.ToString();
			Assert.Contains("CastContext: options provider com.torbevex.tvapp.android.CastOptionsProvider", log);
			Assert.Contains("MediaRouter: scanning for com.google.android.gms.cast.CATEGORY_CAST/CAST_RECEIVER_APP_ID", log);
		}

		private static string NewEmail() => "play-" + Guid.NewGuid().ToString("N") + "@example.com";

		private static AppRun StartSignedIn(bool tv, string email = null)
		{
			email ??= NewEmail();
			var app = AppRun.Start(tv);
			if (tv)
				app.SignInOnTv(email, "secret1");
			else
				app.SignInOnPhone(email, "secret1");
			app.WaitFor("\"Featured\"");
			return app;
		}

		/// <summary>Opens Morning Light (TV: first of Featured; phone: the first card) and waits for its rating.</summary>
		private static void OpenMorningLight(AppRun app, bool tv)
		{
			app.Do(tv ? "select Featured 0" : "click CoverImage");
			app.WaitFor(tv ? "#ratingbar rating" : "#ratingBar rating");
		}

		/// <summary>TV: the details' Play action (Play All for a series); phone: the cover. Returns the playing video screen.</summary>
		private static string Play(AppRun app, bool tv)
		{
			if (tv)
				app.Do(app.Screen().Contains("\"Play All\"") ? "click Play All" : "click Play");
			else
				app.Do("click coverImageView");
			return app.WaitFor(" playing ");
		}

		private static int PlayedSeconds(string screen) => int.Parse(Regex.Match(screen, @" playing (\d+)s/").Groups[1].Value);

		private static string RatingsOf(string email)
		{
			using var client = new HttpClient { BaseAddress = LocalServices.BaseUri };
			return client.GetStringAsync("testing/ratings?email=" + Uri.EscapeDataString(email)).Result;
		}
	}
}
