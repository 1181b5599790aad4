/*
 * Checks two start paths. Launching either build lands on its own intro activity, and a
 * MainViewModel restored from a saved bundle keeps the saved feature after Start.
 */
using System.Collections.Generic;
using Libronix.Utility.Json;
using MvvmCross.ViewModels;
using Torbevex.TVApp.Core.ViewModels;
using Torbevex.TVApp.Core.ViewModels.Main;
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

		[Fact]
		public void TheMainScreenKeepsTheFeatureRestoredFromItsSavedState()
		{
			var viewModel = new MainViewModel(new Torbevex.TVApp.Android.PlatformMainFeatureListProvider());

			// The feature is saved as JSON under the feature key. ReloadState runs before Start,
			// and Start must keep the restored selection.
			viewModel.ReloadState(new MvxBundle(new Dictionary<string, string> { ["feature"] = MainFeature.Settings.ToJson() }));
			viewModel.Start();

			Assert.Equal(MainFeature.Settings, viewModel.SelectedFeature.Feature);
		}
	}
}
