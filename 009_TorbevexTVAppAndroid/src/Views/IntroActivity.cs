/*
 * Intro screen for IntroViewModel: it shows the introduction layout without a title bar, counts
 * taps on the intro title to unlock development tools, and starts MainActivity when the view model
 * raises ShowingNextViewModel. That subscription is made once the view model is set and released
 * in OnDestroy.
 */
using Android.App;
using Lorvinix.Mobile.ViewModels.Util;
using MvvmCross.ViewModels;
using Torbevex.TVApp.Core.ViewModels;
using Android.Views;
using System;
using Libronix.Utility;
using Android.Content.PM;
using MvvmCross.Droid.Support.V4;

namespace Torbevex.TVApp.Android.Views
{
	/// <summary>
	/// The listed configuration changes are handled without recreating the activity, so rotation or
	/// keyboard changes keep the tap count and the subscription.
	/// </summary>
	[Activity(Theme = "@style/Theme.Intro", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden)]
	public class IntroActivity : MvxFragmentActivity<IntroViewModel>
	{
		private Disposables m_disposables;
		private int m_titleTapCount;

		protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Must come before SetContentView, since Android rejects window feature requests once
			// content has been set.
			RequestWindowFeature(WindowFeatures.NoTitle);

			SetContentView(Resource.Layout.introduction_layout);

			// The seventh tap on the title shows the development tools link.
			FindViewById(Resource.Id.introMessageTitle).Click += (sender, e) =>
			{
				// Equality rather than a greater-or-equal test, so later taps do not call it
				// again.
				if (++m_titleTapCount == IntroViewModel.EnableDevelopmentToolsClickCount)
					ViewModel.EnableDevelopmentTools();
			};
		}

		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();

			m_disposables = new Disposables
			{
				ViewModel.WeakSubscribe(nameof(IntroViewModel.ShowingNextViewModel), OnShowNextViewModel)
			};
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			DisposableUtility.Dispose(ref m_disposables);
		}

		private void OnShowNextViewModel(object sender, EventArgs e)
		{
			StartActivity(typeof(MainActivity));
		}

		/// <summary>
		/// Only closes when asked about an IntroViewModel, and then finishes this activity, which
		/// closes its own view model.
		/// </summary>
		public bool Close(IMvxViewModel viewModel)
		{
			if (viewModel.GetType() != typeof(IntroViewModel))
				return false;
			Finish();
			return true;
		}
	}
}
