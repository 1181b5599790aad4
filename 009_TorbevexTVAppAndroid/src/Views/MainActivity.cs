/*
 * Hosts the main screen: it attaches Raygun crash reporting, inflates the main layout and follows
 * the fragment back stack to show or hide the action bar's up arrow. The options menu adds search
 * and settings items, and each one asks the MvvmCross view dispatcher to show its view model. Once
 * the view model is set, the activity subscribes to changes in its SelectedFeature and to
 * PlayVideoMessage broadcasts. Both lead to dispatcher requests, for the feature's view model or
 * for VideoViewModel. OnDestroy releases these subscriptions and the back stack handler.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Torbevex.TVApp.Core;
using Torbevex.TVApp.Core.ViewModels;
using Torbevex.TVApp.Core.ViewModels.Main;
using Libronix.Utility;
using Libronix.Utility.Logging;
using MvvmCross;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using MvvmCross.WeakSubscription;
using Mindscape.Raygun4Net;

namespace Torbevex.TVApp.Android.Views
{
	[MvxActivityPresentation]
	[Activity(Icon = "@drawable/icon", Theme = "@style/Theme.Dark", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard)]
	public class MainActivity : MvxAppCompatActivity<MainViewModel>
	{
		public static string RaygunKey = "YOUR_RAYGUN_API_KEY";

		private static readonly Logger Log = LogManager.GetLogger(nameof(MainActivity));

		private const int c_menuGroupId = 0;
		private const int c_settingsItemId = 0;
		private const int c_searchItemId = 1;

		protected override void OnCreate(Bundle bundle)
		{
			// The Raygun client is shared by the whole process, so checking Current stops a
			// recreated activity from attaching it a second time.
			if (RaygunClient.Current == null)
			{
				Log.Debug("Attaching Raygun");
				RaygunClient.Attach(RaygunKey);
			}

			base.OnCreate(bundle);

			Log.Debug("OnCreate");

			SetContentView(Resource.Layout.main_activity);

			// This is paired with the removal in OnDestroy, and it keeps the up arrow in step with
			// every fragment push and pop.
			SupportFragmentManager.BackStackChanged += OnBackStackChanged;
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			base.OnCreateOptionsMenu(menu);
			// Order values 80 and 100 place search before settings. ShowAsAction.Always keeps
			// search on the bar, while settings goes to the overflow menu.
			var item = menu.Add(c_menuGroupId, c_searchItemId, 80, OurResources.SearchViewTitle);
			item.SetIcon(Resource.Drawable.ic_action_search);
			item.SetShowAsAction(ShowAsAction.Always);
			item = menu.Add(c_menuGroupId, c_settingsItemId, 100, OurResources.SettingsViewTitle);
			item.SetIcon(Resource.Drawable.ic_action_settings);
			item.SetShowAsAction(ShowAsAction.Never);
			return true;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			bool handled = false;
			switch (item.ItemId)
			{
				case c_settingsItemId:
					Mvx.IoCProvider.Resolve<IMvxViewDispatcher>().ShowViewModel(new MvxViewModelRequest(typeof(SettingsViewModel), null, null));
					handled = true;
					break;

				case c_searchItemId:
					Mvx.IoCProvider.Resolve<IMvxViewDispatcher>().ShowViewModel(new MvxViewModelRequest(typeof(SearchResultsViewModel), null, null));
					handled = true;
					break;

				// Home is the action bar's up arrow, which is visible only while the back stack
				// has entries, so pressing it pops one fragment.
				case global::Android.Resource.Id.Home:
					SupportFragmentManager.PopBackStackImmediate();
					break;

				default:
					handled = base.OnOptionsItemSelected(item);
					break;
			}

			return handled;
		}

		public override void OnAttachedToWindow()
		{
			// The selected feature is shown only when the back stack is empty, so attaching the
			// window again does not push a second feature over fragments that are already open.
			if (SupportFragmentManager.BackStackEntryCount == 0)
				OnFeatureSelected();
		}

		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();

			var messenger = Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>();

			// Both subscription tokens are held here until OnDestroy disposes them. WeakSubscribe
			// means the view model's event does not keep this activity alive.
			m_disposables = new Disposables
			{
				this.ViewModel.WeakSubscribe(() => this.ViewModel.SelectedFeature, (object sender, PropertyChangedEventArgs args) => OnFeatureSelected()),
				messenger.Subscribe<PlayVideoMessage>(StartVideoActivity),
			};
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			SupportFragmentManager.BackStackChanged -= OnBackStackChanged;
			DisposableUtility.Dispose(ref m_disposables);
		}

		public void SetKidsLogo(bool isKids)
		{
			// Passing false only clears the custom view and leaves the logo image out of the
			// action bar.
			if (isKids)
			{
				var imageView = new global::Android.Widget.ImageView(ApplicationContext);
				imageView.SetImageResource(Resource.Drawable.logo_kids);
				SupportActionBar.SetCustomView(imageView, new global::Android.Support.V7.App.ActionBar.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
				SupportActionBar.SetDisplayShowCustomEnabled(true);
			}
			else
			{
				SupportActionBar.CustomView = null;
			}
		}

		public override void OnBackPressed()
		{
			// PopBackStackImmediate returns false when it had nothing to pop, and only then does
			// back fall through to the base behaviour and leave the activity.
			if (!SupportFragmentManager.PopBackStackImmediate())
				base.OnBackPressed();
		}

		private void OnBackStackChanged(object sender, EventArgs e)
		{
			UpdateHomeAsUp();
		}

		private void UpdateHomeAsUp()
		{
			// For example, a count of 0 on the feature root hides the arrow, and a count of 1
			// after settings has been pushed shows it.
			bool displayHomeAsUp = SupportFragmentManager.BackStackEntryCount != 0;
			SupportActionBar.SetDisplayHomeAsUpEnabled(displayHomeAsUp);
		}

		private void OnFeatureSelected()
		{
			// This assumes ViewModel and its SelectedFeature are set. FeatureViewModelType decides
			// which view model the dispatcher shows.
			Mvx.IoCProvider.Resolve<IMvxViewDispatcher>().ShowViewModel(new MvxViewModelRequest(this.ViewModel.SelectedFeature.FeatureViewModelType, null, null));
		}

		private void StartVideoActivity(PlayVideoMessage message)
		{
			// The message is turned into a parameter bundle so that its values reach
			// VideoViewModel when the dispatcher creates it.
			var viewModelBundle = PlayVideoMessageUtility.ToViewModelBundle(message);
			var request = new MvxViewModelRequest(typeof(VideoViewModel), viewModelBundle, null);
			var dispatcher = Mvx.IoCProvider.Resolve<IMvxViewDispatcher>();
			dispatcher.ShowViewModel(request);
		}

		private Disposables m_disposables;
	}
}
