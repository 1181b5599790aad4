using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Theory]
		[InlineData(true, "LeanbackViews.IntroActivity")]
		[InlineData(false, "Views.IntroActivity")]
		public void TheLauncherStartsTheAppOnTheIntro(bool tv, string intro)
		{
			using var app = AppRun.Start(tv);

			var screen = app.Screen();

			Assert.Contains("activity: Torbevex.TVApp.Android." + intro, screen);
			Assert.Contains("Watch, learn and grow", screen);
		}
	}
}
