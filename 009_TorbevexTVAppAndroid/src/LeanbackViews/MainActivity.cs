/*
 * Hosts the main Leanback screen. It attaches Raygun crash reporting when no Raygun client exists
 * yet. It shows the selected feature's view model each time the selection changes, and shows a
 * VideoViewModel for each PlayVideoMessage received from the messenger. Both subscriptions are
 * created once the view model is set and are disposed together in OnDestroy. The back key pops
 * shown fragments before it leaves the activity.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Torbevex.TVApp.Core;
using Torbevex.TVApp.Core.ViewModels;
using Torbevex.TVApp.Core.ViewModels.Main;
using Libronix.Utility;
using Libronix.Utility.Logging;
using Mindscape.Raygun4Net;
using MvvmCross;
using MvvmCross.Droid.Support.V17.Leanback;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Views;
using MvvmCross.WeakSubscription;
using MvvmCross.ViewModels;
using MvvmCross.Plugin.Messenger;

namespace Torbevex.TVApp.Android.LeanbackViews
{
	[Activity(Icon = "@drawable/icon", Theme = "@style/Theme.Leanback", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden)]
	public class MainActivity : MvxFragmentActivity<MainViewModel>
	{
		/// <summary>
		/// The API key used by Raygun for reporting bugs
		/// </summary>
		public static string RaygunKey = "YOUR_RAYGUN_API_KEY";

		#region implementation

		protected override void OnCreate(Bundle savedInstanceState)
		{
			// Attaches only when no Raygun client exists, so creating the activity again does not
			// attach a second client.
			if (RaygunClient.Current == null)
			{
				Log.Debug("Attaching Raygun");
				RaygunClient.Attach(RaygunKey);
			}

			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.MainActivity);
		}

		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();

			var mvxMessenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
			// ViewModel is already set here, and the selection subscription reads
			// ViewModel.SelectedFeature whenever it fires.
			m_disposables = new Disposables
			{
				ViewModel.WeakSubscribe(() => ViewModel.SelectedFeature, (sender, args) => OnFeatureSelected()),
				mvxMessenger.Subscribe<PlayVideoMessage>(StartVideoActivity),
			};
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			DisposableUtility.Dispose(ref m_disposables);
		}

		public override void OnAttachedToWindow()
		{
			// With an empty back stack no feature has been shown yet, so the current selection is
			// shown as soon as the window is attached.
			if (SupportFragmentManager.BackStackEntryCount == 0)
				OnFeatureSelected();
		}

		public override void OnBackPressed()
		{
			// Each press removes one fragment at once. Only an empty back stack lets the default
			// back handling close the activity.
			if (SupportFragmentManager.BackStackEntryCount > 0)
				SupportFragmentManager.PopBackStackImmediate();
			else
				base.OnBackPressed();
		}

		private void OnFeatureSelected()
		{
			var viewDispatcher = Mvx.IoCProvider.Resolve<IMvxViewDispatcher>();
			// SelectedFeature must be non-null, because its FeatureViewModelType is read directly.
			viewDispatcher.ShowViewModel(new MvxViewModelRequest(ViewModel.SelectedFeature.FeatureViewModelType));
		}

		private void StartVideoActivity(PlayVideoMessage message)
		{
			// The message's fields become the request's parameter bundle for VideoViewModel. The
			// null third argument means no presentation bundle is passed.
			var bundle = PlayVideoMessageUtility.ToViewModelBundle(message);
			var videoViewModelRequest = new MvxViewModelRequest(typeof(VideoViewModel), bundle, null);

			var viewDispatcher = Mvx.IoCProvider.Resolve<IMvxViewDispatcher>();
			viewDispatcher.ShowViewModel(videoViewModelRequest);
		}

		private Disposables m_disposables;
		private static readonly Logger Log = LogManager.GetLogger(typeof(MainActivity).Name);

		#endregion
	}
}
