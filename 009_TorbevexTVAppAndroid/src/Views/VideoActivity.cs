/*
 * Plays a video stream in a bound video view and hands playback over to a Cast receiver when a
 * Cast session starts. OnCreate picks a layout based on Google Play Services, finds the views,
 * binds the view model's stream URL into the video view and puts every weak subscription into one
 * disposable set. Video view events drive preparing, starting and stopping. Two timers poll the
 * position off the UI thread and marshal back to it to move the seek bar and report watched
 * segments to the view model. m_castConnectionStatus gates every local control, and Cast session
 * and remote-status callbacks move playback between local and remote and continue to the next
 * video or the rating dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Gms.Cast;
using Android.Gms.Cast.Framework;
using Android.Gms.Cast.Framework.Media;
using Android.Gms.Common;
using static Android.Gms.Common.Apis.IPendingResultExtensions;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Media;
using Android.Views;
using Android.Widget;
using static Libronix.Utility.IfNotNull.IfNotNullExtensionMethod;
using DialogFragment = Android.Support.V4.App.DialogFragment;
using Fragment = Android.Support.V4.App.Fragment;
using MediaRouteButton = Android.Support.V7.App.MediaRouteButton;
using Orientation = Android.Content.Res.Orientation;
using Torbevex.TVApi.Client;
using Libronix.Utility;
using Libronix.Utility.Logging;
using Libronix.Utility.Net;
using Libronix.Utility.Json;
using Lorvinix.Mobile;
using Lorvinix.Mobile.Android.Views;
using Lorvinix.Mobile.ViewModels;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.WeakSubscription;
using Torbevex.TVApp.Core;
using OurResources = Torbevex.TVApp.Core.OurResources;
using Torbevex.TVApp.Core.ViewModels;
using Torbevex.TVApp.Android.Views.VideoPlayer;
using ClosedMessage = Torbevex.TVApp.Core.ClosedMessage;
using JsonUtility = Libronix.Utility.Json.JsonUtility;

namespace Torbevex.TVApp.Android.Views
{
	[Activity(Theme = "@style/Theme.Dark", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize
		 | ConfigChanges.Orientation)]
	public partial class VideoActivity : MvxFragmentActivity,
		ISessionManagerListener,
		RemoteMediaClient.IListener
	{
		/// <summary>
		/// Shared by all instances; records traces of video view, route and Cast session events.
		/// </summary>
		private static readonly Logger Log = LogManager.GetLogger("VideoActivity");

		/// <summary>
		/// Bundle keys that OnSaveInstanceState writes and OnCreate reads back, so position and
		/// pause state survive the activity being recreated.
		/// </summary>
		private const string c_positionKey = "Position";
		private const string c_intentionalPause = "IntentionalPause";
		/// <summary>
		/// Applied by SetEnabledStateAlpha, which changes only how faded a button looks and not
		/// whether it reacts to clicks.
		/// </summary>
		private const float c_enabledAlpha = 0.9f;
		private const float c_disabledAlpha = 0.35f;

		private IMvxMainThreadDispatcher m_mainThreadDispatcher;
		private BindableVideoView m_videoView;
		private ViewGroup m_mainGroup;
		private ViewGroup m_overlayLower;
		private ViewGroup m_overlayUpper;
		private ImageView m_maximizeButton;
		private ImageView m_minimizeButton;
		private SeekBar m_seekBar;
		private ImageView m_playButton;
		private ImageView m_pauseButton;
		private ImageView m_rewindButton;
		private ImageView m_nextButton;
		private TextView m_remotePlaybackLabel;
		private TextView m_timeElapsed;
		private TextView m_timeRemaining;
		private ProgressBar m_progressBar;
		private System.Timers.Timer m_seekBarRefreshTimer;
		private System.Timers.Timer m_progressTimer;
		/// <summary>
		/// Runs HideMediaControlOverlay three seconds after CallSoon; CallNow hides at once and
		/// Cancel drops a pending hide.
		/// </summary>
		private DelayedTaskCaller m_hideOverlayCaller;
		private OrientationEventListener m_orientationEventListener;
		/// <summary>
		/// Set by the pause button and by OnPause, cleared by play; while set, Prepared,
		/// SeekToPosition and OnRouteUnselected do not start local playback.
		/// </summary>
		private bool m_intentionalPause;
		private bool m_overlayIsVisible;
		/// <summary>
		/// Activity-side busy flag, raised from Preparing until Prepared, ORed with the view
		/// model's flags in UpdateProgressBarVisibility.
		/// </summary>
		private bool m_isWorking;
		/// <summary>
		/// True while the user drags the seek bar; UpdateSeekBarPosition returns early so timer
		/// refreshes do not move the thumb under the finger.
		/// </summary>
		private bool m_isSeekBarTracking;
		/// <summary>
		/// Playback position in milliseconds, shared by the local view, the remote client and saved
		/// state; it is also the start offset handed to the receiver.
		/// </summary>
		private int m_position;
		private int m_duration;
		private Disposables m_disposables;
		/// <summary>
		/// Last position in whole seconds already reported to the view model; every progress
		/// segment starts here.
		/// </summary>
		private int m_lastTrackedPosition;

		private MediaRouteButton m_mediaRouteButton;
		private MediaRouter m_mediaRouter;
		private MediaRouteSelector m_mediaRouteSelector;
		private MediaRouterCallbackAdapter m_mediaRouterCallback;
		/// <summary>
		/// Route count kept by the route callbacks; the route button is shown only while it is
		/// above zero.
		/// </summary>
		private int m_mediaRouteCount;

		/// <summary>
		/// Every local control handler, timer-driven action and video view event handler does its
		/// work only when this is Disconnected.
		/// </summary>
		private ConnectionStatus m_castConnectionStatus = ConnectionStatus.Disconnected;

		/// <summary>
		/// Set once the remote client has media, so its stream position may be read instead of the
		/// local view's.
		/// </summary>
		private bool m_isRemoteVideoLoaded;
		private bool m_isRemotePlaying;
		/// <summary>
		/// Set when the last remote video finishes; OnResumeFragments then shows the rating dialog
		/// and clears it.
		/// </summary>
		private bool m_remoteVideoFinished;

		private CastContext m_castContext;
		private RemoteMediaClient m_remoteMediaClient;

		private const string c_ratingFragmentTag = "RatingFragment";

		/// <summary>
		/// Cast session state driven by the session listener callbacks: Starting and Resuming give
		/// Connecting, Started and Resumed give Connected, and Ending, failures and Suspended give
		/// Disconnected.
		/// </summary>
		private enum ConnectionStatus
		{
			Disconnected,
			Connecting,
			Connected,
		}

		/// <summary>
		/// Chooses the layout and guards every Cast and media router call, since none of those
		/// fields are created without it.
		/// </summary>
		private bool m_hasGooglePlayServices;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			RequestWindowFeature(WindowFeatures.NoTitle);

			// Any result other than Success, such as missing or outdated services, counts as
			// unavailable.
			m_hasGooglePlayServices = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this) == ConnectionResult.Success;

			// The layout without Play Services is not searched for the media route button, so
			// m_mediaRouteButton stays null in that case.
			int layoutResourceId = m_hasGooglePlayServices ? Resource.Layout.Browse_Video : Resource.Layout.Browse_Video_NoGooglePlayServices;
			SetContentView(layoutResourceId);

			m_mainThreadDispatcher = Mvx.IoCProvider.Resolve<IMvxMainThreadDispatcher>();

			// Restoring here, before the video is prepared, lets Prepared seek to the saved
			// position and honour a saved pause.
			if (savedInstanceState != null)
			{
				m_position = savedInstanceState.GetInt(c_positionKey);
				m_intentionalPause = savedInstanceState.GetBoolean(c_intentionalPause);
			}

			m_videoView = FindViewById<BindableVideoView>(Resource.Id.videoView);
			m_mainGroup = FindViewById<ViewGroup>(Resource.Id.mainGroup);
			m_overlayLower = FindViewById<ViewGroup>(Resource.Id.overlayLower);
			m_overlayUpper = FindViewById<ViewGroup>(Resource.Id.overlayUpper);
			m_timeElapsed = FindViewById<TextView>(Resource.Id.timeElapsed);
			m_timeRemaining = FindViewById<TextView>(Resource.Id.timeRemaining);
			m_seekBar = FindViewById<SeekBar>(Resource.Id.seekBar);
			m_maximizeButton = FindViewById<ImageView>(Resource.Id.maximizeButton);
			m_minimizeButton = FindViewById<ImageView>(Resource.Id.minimizeButton);
			m_rewindButton = FindViewById<ImageView>(Resource.Id.rewindButton);
			m_playButton = FindViewById<ImageView>(Resource.Id.playButton);
			m_pauseButton = FindViewById<ImageView>(Resource.Id.pauseButton);
			m_nextButton = FindViewById<ImageView>(Resource.Id.nextButton);
			m_remotePlaybackLabel = FindViewById<TextView>(Resource.Id.remotePlaybackLabel);
			m_progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);

			if (m_hasGooglePlayServices)
				m_mediaRouteButton = FindViewById<MediaRouteButton>(Resource.Id.media_route_button);

			// Keeps the display awake while the video view is on screen.
			m_videoView.KeepScreenOn = true;

			m_seekBar.StartTrackingTouch += SeekBar_StartTrackingTouch;
			m_seekBar.ProgressChanged += SeekBar_ProgressChanged;
			m_seekBar.StopTrackingTouch += SeekBar_StopTrackingTouch;
			// Gives the next button its first faded or full look; OnHasNextVideoChanged keeps it
			// current afterwards.
			SetEnabledStateAlpha(m_nextButton, ViewModel.HasNextVideo);

			// Built with the UI thread's scheduler so the delayed hide runs where views may be
			// touched.
			m_hideOverlayCaller = new DelayedTaskCaller(
				 TimeSpan.FromSeconds(3),
				 HideMediaControlOverlay,
				 TaskScheduler.FromCurrentSynchronizationContext());

			m_orientationEventListener = new OurOrientationEventListener(this);

			var bindingSet = this.CreateBindingSet<VideoActivity, VideoViewModel>();
			// The view model's StreamUrl is pushed one way into the video view's VideoUrl.
			bindingSet.Bind(m_videoView).For(v => v.VideoUrl).To(vm => vm.StreamUrl);
			bindingSet.Apply();

			// Subscriptions are weak and gathered in one set, so OnDestroy releases them with a
			// single dispose; PlaybackPaused shares the PlaybackStopped handler.
			m_disposables = new Disposables
			{
				m_videoView.WeakSubscribe(nameof(BindableVideoView.Preparing), VideoView_Preparing),
				m_videoView.WeakSubscribe(nameof(BindableVideoView.Prepared), VideoView_Prepared),
				m_videoView.WeakSubscribe(nameof(BindableVideoView.Completion), VideoView_Completion),
				EventUtility.WeakSubscribe<BindableVideoView, global::Android.Media.MediaPlayer.ErrorEventArgs>(m_videoView, nameof(BindableVideoView.Error), VideoView_Error),
				m_videoView.WeakSubscribe(nameof(BindableVideoView.PlaybackStarted), VideoView_PlaybackStarted),
				m_videoView.WeakSubscribe(nameof(BindableVideoView.PlaybackStopped), VideoView_PlaybackStopped),
				m_videoView.WeakSubscribe(nameof(BindableVideoView.PlaybackPaused), VideoView_PlaybackStopped),
				m_overlayLower.WeakSubscribe(nameof(m_overlayLower.Click), OnOverlayClicked),
				m_overlayUpper.WeakSubscribe(nameof(m_overlayUpper.Click), OnOverlayClicked),
				m_mainGroup.WeakSubscribe(nameof(m_mainGroup.Click), OnTouchNotIntercepted),
				m_maximizeButton.WeakSubscribe(nameof(m_maximizeButton.Click), OnMaximizeClicked),
				m_minimizeButton.WeakSubscribe(nameof(m_minimizeButton.Click), OnMinimizeClicked),
				m_rewindButton.WeakSubscribe(nameof(m_rewindButton.Click), OnRewindClicked),
				m_playButton.WeakSubscribe(nameof(m_playButton.Click), OnPlayClicked),
				m_pauseButton.WeakSubscribe(nameof(m_pauseButton.Click), OnPauseClicked),
				m_nextButton.WeakSubscribe(nameof(m_nextButton.Click), OnNextClicked),
				ViewModel.WeakSubscribe(() => ViewModel.HasNextVideo, OnHasNextVideoChanged),
				ViewModel.WeakSubscribe(() => ViewModel.IsWorking, OnIsWorkingChanged),
				EventUtility.WeakSubscribe<VideoViewModel, EventArgs>(ViewModel, nameof(VideoViewModel.ErrorLoading), OnErrorLoading),
				Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ClosedMessage>(OnRatingFragmentClosed),
			};

			// Initialize the video progress update timer.
			m_progressTimer = new System.Timers.Timer(10000);
			// Elapsed fires on a thread-pool thread every ten seconds, which is why the handler
			// hops to the main thread.
			m_progressTimer.Elapsed += ProgressTimer_Elapsed;
			// Added to the set so OnDestroy disposes the timer together with the subscriptions.
			m_disposables.Add(m_progressTimer);

			// Must run after the route button lookup, because InitializeMediaRouter assigns that
			// button's route selector.
			if (m_hasGooglePlayServices)
				InitializeMediaRouter();
		}

		/// <summary>
		/// Hides the base property to expose the activity's view model already cast to
		/// VideoViewModel.
		/// </summary>
		public new VideoViewModel ViewModel
		{
			get { return (VideoViewModel)base.ViewModel; }
			set { base.ViewModel = value; }
		}

		protected override void OnSaveInstanceState(Bundle outState)
		{
			// Written before the base call so both values land in the bundle the framework keeps.
			outState.PutInt(c_positionKey, m_position);
			outState.PutBoolean(c_intentionalPause, m_intentionalPause);
			base.OnSaveInstanceState(outState);
		}

		/// <summary>
		/// A remote video that finished while another screen was on top sets m_remoteVideoFinished;
		/// the rating dialog is shown only once fragments are resumed, then the flag is cleared.
		/// </summary>
		protected override void OnResumeFragments()
		{
			base.OnResumeFragments();

			if (m_remoteVideoFinished)
			{
				ShowNextFragment();
				m_remoteVideoFinished = false;
			}
		}

		/// <summary>
		/// Orientation changes are declared in ConfigurationChanges, so the activity is not
		/// recreated on rotation; only the maximize and minimize buttons are swapped, and any other
		/// orientation leaves them alone.
		/// </summary>
		public override void OnConfigurationChanged(Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);

			if (newConfig.Orientation == Orientation.Portrait)
				ShowMaximize();
			else if (newConfig.Orientation == Orientation.Landscape)
				ShowMinimize();
		}

		/// <summary>
		/// Pausing counts as intentional, so returning to the activity does not restart the video
		/// on its own; the media router callback is removed only when the activity is finishing.
		/// </summary>
		protected override void OnPause()
		{
			base.OnPause();

			if (m_videoView != null)
			{
				m_videoView.Pause();
				m_intentionalPause = true;
			}

			if (IsFinishing && m_hasGooglePlayServices)
			{
				m_mediaRouter.RemoveCallback(m_mediaRouterCallback);
			}
		}

		protected override void OnResume()
		{
			base.OnResume();

			if (m_hasGooglePlayServices)
			{
				// Registered on every resume with active scanning, so Cast routes keep being
				// discovered while the screen is visible.
				m_mediaRouter.AddCallback(m_mediaRouteSelector, m_mediaRouterCallback, MediaRouter.CallbackFlagPerformActiveScan);
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// The seek bar timer exists only after a seekable video was prepared, so it may be
			// null here.
			if (m_seekBarRefreshTimer != null)
				m_seekBarRefreshTimer.Elapsed -= SeekBarRefreshTimer_Elapsed;

			m_progressTimer.Elapsed -= ProgressTimer_Elapsed;
			m_seekBar.StartTrackingTouch -= SeekBar_StartTrackingTouch;
			m_seekBar.ProgressChanged -= SeekBar_ProgressChanged;
			m_seekBar.StopTrackingTouch -= SeekBar_StopTrackingTouch;
			DisposableUtility.Dispose(ref m_disposables);
			m_orientationEventListener.Disable();

			if (m_hasGooglePlayServices)
				m_castContext.SessionManager.RemoveSessionManagerListener(this);
		}

		/// <summary>
		/// Called when local playback starts; the seek bar timer may be missing for media that
		/// cannot seek.
		/// </summary>
		private void StartUpdateTimers()
		{
			if (m_seekBarRefreshTimer != null)
				m_seekBarRefreshTimer.Start();

			m_progressTimer.Start();
		}

		private void StopUpdateTimers()
		{
			if (m_seekBarRefreshTimer != null)
				m_seekBarRefreshTimer.Stop();

			m_progressTimer.Stop();
		}

		/// <summary>
		/// Shows the busy indicator; the local view is revealed only when no Cast session is
		/// active, because casting hides it.
		/// </summary>
		private void VideoView_Preparing(object sender, EventArgs e)
		{
			Log.Debug("VideoView_Preparing");
			m_isWorking = true;
			UpdateProgressBarVisibility();

			if (m_castConnectionStatus == ConnectionStatus.Disconnected)
				m_videoView.Visibility = ViewStates.Visible;
		}

		private void VideoView_Prepared(object sender, EventArgs e)
		{
			Log.Debug("VideoView_Prepared");

			// A refresh timer from the previous video is unhooked and disposed before a new one
			// may be created.
			if (m_seekBarRefreshTimer != null)
			{
				m_seekBarRefreshTimer.Elapsed -= SeekBarRefreshTimer_Elapsed;
				m_seekBarRefreshTimer.Dispose();
				m_seekBarRefreshTimer = null;
			}

			// Set the position time and refresh the seekbar position.
			m_position = Math.Max(m_position, ViewModel.StartTime * 1000);

			// Update play time immediately.
			ViewModel.TrackPlay(m_position / 1000);
			m_lastTrackedPosition = m_position / 1000;

			// Only enbale seeking when seek implies we can seek both forward and backward.
			if (m_videoView.CanSeekForward())
			{
				m_rewindButton.Enabled = true;
				SetEnabledStateAlpha(m_rewindButton, true);
				m_seekBar.Visibility = ViewStates.Visible;
				// The seek bar range is the duration in milliseconds, so its Progress shares units
				// with m_position.
				m_seekBar.Max = m_videoView.Duration;
				m_seekBarRefreshTimer = new System.Timers.Timer(500);
				m_seekBarRefreshTimer.Elapsed += SeekBarRefreshTimer_Elapsed;
				m_disposables.Add(m_seekBarRefreshTimer);
				// Jumps to the restored or start-time position computed above.
				m_videoView.SeekTo(m_position);
			}
			else
			{
				m_seekBar.Visibility = ViewStates.Invisible;
				m_rewindButton.Enabled = false;
				SetEnabledStateAlpha(m_rewindButton, false);
			}

			// Kept for UpdateTimeLabels, which derives the remaining time from it.
			m_duration = m_videoView.Duration;
			m_isWorking = false;
			UpdateProgressBarVisibility();

			// Local playback starts on its own only if the user had not paused and nothing is
			// casting.
			if (!m_intentionalPause && m_castConnectionStatus == ConnectionStatus.Disconnected)
				m_videoView.Start();

			ShowMediaControlOverlay();
		}

		/// <summary>
		/// Reaching the end of the local video continues to the next one or to the rating dialog.
		/// </summary>
		private void VideoView_Completion(object sender, EventArgs e)
		{
			Log.Debug("VideoView_Completion");
			GoToNext();
		}

		/// <summary>
		/// Ignored while casting, because the local view is paused and hidden then.
		/// </summary>
		private void VideoView_PlaybackStarted(object sender, EventArgs e)
		{
			if (m_castConnectionStatus != ConnectionStatus.Disconnected)
				return;

			StartUpdateTimers();
			// Closes the progress segment up to the moment playback started.
			TrackCurrentPosition();

			m_playButton.Visibility = ViewStates.Gone;
			m_pauseButton.Visibility = ViewStates.Visible;
			// While playing, the overlay fades out after the delay.
			m_hideOverlayCaller.CallSoon();
		}

		/// <summary>
		/// Also handles PlaybackPaused; the timers stop, the watched span is reported and the
		/// overlay stays visible with the play button while stopped.
		/// </summary>
		private void VideoView_PlaybackStopped(object sender, EventArgs e)
		{
			if (m_castConnectionStatus != ConnectionStatus.Disconnected)
				return;

			StopUpdateTimers();
			TrackCurrentPosition();

			m_pauseButton.Visibility = ViewStates.Gone;
			m_playButton.Visibility = ViewStates.Visible;
			m_hideOverlayCaller.Cancel();
			ShowMediaControlOverlay();
		}

		/// <summary>
		/// A tap on the overlay restarts the hide countdown only while the video plays, so a paused
		/// video keeps its controls.
		/// </summary>
		private void OnOverlayClicked(object sender, EventArgs e)
		{
			// Delay hiding overlay if the video has been restarted.
			if (m_videoView.IsPlaying)
				m_hideOverlayCaller.CallSoon();
		}

		/// <summary>
		/// A tap outside the overlay toggles it: a visible overlay hides at once unless casting, a
		/// hidden one is shown and counts down only if playing.
		/// </summary>
		private void OnTouchNotIntercepted(object sender, EventArgs e)
		{
			// Otherwise takes two touches to stop the overlay and the video from hiding.
			if (m_overlayIsVisible)
			{
				// Hide overlay immediately when the overlay is visible and not casting.
				if (m_castConnectionStatus == ConnectionStatus.Disconnected)
					m_hideOverlayCaller.CallNow();
			}
			else
			{
				// Show the control and delay because it was invisible before.
				ShowMediaControlOverlay();

				// Delay hiding overlay if the video is playing.
				if (m_videoView.IsPlaying)
					m_hideOverlayCaller.CallSoon();
			}
		}

		private void OnHasNextVideoChanged(object sender, PropertyChangedEventArgs e)
		{
			SetEnabledStateAlpha(m_nextButton, ViewModel.HasNextVideo);
		}

		private void OnIsWorkingChanged(object sender, PropertyChangedEventArgs e)
		{
			UpdateProgressBarVisibility();
		}

		private void OnErrorLoading(object sender, EventArgs e)
		{
			// A loading error in the view model closes the activity.
			Finish();
		}

		/// <summary>
		/// Starts a fade to transparent and marks both halves invisible; m_overlayIsVisible is what
		/// OnTouchNotIntercepted reads.
		/// </summary>
		private void HideMediaControlOverlay()
		{
			AnimateVisibility(m_overlayLower, 0f);
			AnimateVisibility(m_overlayUpper, 0f);
			m_overlayLower.Visibility = ViewStates.Invisible;
			m_overlayUpper.Visibility = ViewStates.Invisible;
			m_overlayIsVisible = false;
		}

		/// <summary>
		/// Mirror of HideMediaControlOverlay, fading both halves back to full opacity.
		/// </summary>
		private void ShowMediaControlOverlay()
		{
			AnimateVisibility(m_overlayLower, 1f);
			AnimateVisibility(m_overlayUpper, 1f);
			m_overlayLower.Visibility = ViewStates.Visible;
			m_overlayUpper.Visibility = ViewStates.Visible;
			m_overlayIsVisible = true;
		}

		private void AnimateVisibility(View view, float alpha)
		{
			view.Animate().Alpha(alpha).SetDuration(500);
		}

		private void SetEnabledStateAlpha(View view, bool isEnabled)
		{
			view.Alpha = isEnabled ? c_enabledAlpha : c_disabledAlpha;
		}

		/// <summary>
		/// The spinner shows while any of the view model's two busy flags or the activity's own
		/// flag is set.
		/// </summary>
		private void UpdateProgressBarVisibility()
		{
			m_progressBar.Visibility = (ViewModel.IsWorking || ViewModel.IsNetworkWorking || m_isWorking) ? ViewStates.Visible : ViewStates.Gone;
		}

		/// <summary>
		/// Locks to portrait; the listener releases the lock to the sensor once the device is
		/// physically held upright.
		/// </summary>
		private void OnMinimizeClicked(object sender, EventArgs e)
		{
			RequestedOrientation = ScreenOrientation.UserPortrait;

			// Release the orientation lock once the device is turned to match.
			m_orientationEventListener.Enable();
		}

		/// <summary>
		/// Locks to landscape; released the same way once the device is turned sideways.
		/// </summary>
		private void OnMaximizeClicked(object sender, EventArgs e)
		{
			RequestedOrientation = ScreenOrientation.UserLandscape;

			// Release the orientation lock once the device is turned to match.
			m_orientationEventListener.Enable();
		}

		private void ShowMaximize()
		{
			m_maximizeButton.Visibility = ViewStates.Visible;
			m_minimizeButton.Visibility = ViewStates.Gone;
		}

		private void ShowMinimize()
		{
			m_maximizeButton.Visibility = ViewStates.Gone;
			m_minimizeButton.Visibility = ViewStates.Visible;
		}

		/// <summary>
		/// Acts only when not casting, so the position always comes from the local view. Ten
		/// seconds back, floored at zero: at 25000 ms the seek goes to 15000, at 7500 ms to 0.
		/// </summary>
		private void OnRewindClicked(object sender, EventArgs e)
		{
			if (m_castConnectionStatus == ConnectionStatus.Disconnected)
			{
				// Support's getting position from the video view or the remote media player if it exists.
				var currentPosition = m_castConnectionStatus == ConnectionStatus.Disconnected ? m_videoView.CurrentPosition : m_isRemoteVideoLoaded ? (int)m_remoteMediaClient.ApproximateStreamPosition : m_position;

				// Rewind 10 seconds.
				int seekTo = Math.Max(currentPosition - (10 * 1000), 0);
				SeekToPosition(seekTo);
				// Moves the seek bar at once instead of waiting up to half a second for the
				// refresh timer.
				UpdateSeekBarPosition();
			}
		}

		/// <summary>
		/// Play and pause drive only the local view and record the user's choice for later
		/// auto-start decisions.
		/// </summary>
		private void OnPlayClicked(object sender, EventArgs e)
		{
			if (m_castConnectionStatus == ConnectionStatus.Disconnected)
			{
				m_videoView.Start();
				m_intentionalPause = false;
			}
		}

		private void OnPauseClicked(object sender, EventArgs e)
		{
			if (m_castConnectionStatus == ConnectionStatus.Disconnected)
			{
				m_videoView.Pause();
				m_intentionalPause = true;
			}
		}

		private void OnNextClicked(object sender, EventArgs e)
		{
			if (m_castConnectionStatus == ConnectionStatus.Disconnected)
				GoToNext();
		}

		/// <summary>
		/// Local position while not casting, remote position once remote media is loaded, and null
		/// while a session connects without media.
		/// </summary>
		private int? GetCurrentPosition()
		{
			int? position = null;
			if (m_castConnectionStatus == ConnectionStatus.Disconnected)
				position = m_videoView.CurrentPosition;
			else if (m_isRemoteVideoLoaded)
				position = (int)m_remoteMediaClient.ApproximateStreamPosition;
			return position;
		}

		private void ProgressTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Send request back to main thead to track the current position.
			m_mainThreadDispatcher.RequestMainThreadAction(TrackCurrentPosition, true);
		}

		/// <summary>
		/// Reports only forward movement in whole seconds. With a baseline of 40 and a position of
		/// 52300 ms, it reports a 12-second segment starting at 40; a backward jump reports nothing
		/// but still moves the baseline back.
		/// </summary>
		private void TrackCurrentPosition()
		{
			int? position = GetCurrentPosition();
			if (position.HasValue)
			{
				int positionInSeconds = position.Value / 1000;
				if (positionInSeconds - m_lastTrackedPosition > 0)
					ViewModel.TrackProgressSegment(m_lastTrackedPosition, positionInSeconds - m_lastTrackedPosition);
				m_lastTrackedPosition = positionInSeconds;
			}
		}

		private void SeekBarRefreshTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Send request back to main thead to update seekbar position.
			m_mainThreadDispatcher.RequestMainThreadAction(UpdateSeekBarPosition, true);
		}

		/// <summary>
		/// Refreshes from the local view only while it plays, so a paused video keeps its last
		/// m_position; while casting, the remote position is used and the buffer mark is cleared.
		/// </summary>
		private void UpdateSeekBarPosition()
		{
			if (m_isSeekBarTracking)
				return;

			if (m_castConnectionStatus == ConnectionStatus.Disconnected)
			{
				if (m_videoView.IsPlaying)
				{
					m_position = m_videoView.CurrentPosition;
					// Buffered share as a millisecond mark: 50 percent of a 600000 ms duration
					// gives 300000.
					m_seekBar.SecondaryProgress = (int)((m_videoView.BufferPercentage / 100.0) * m_videoView.Duration);
				}
			}
			else if (m_isRemoteVideoLoaded)
			{
				m_position = (int)m_remoteMediaClient.ApproximateStreamPosition;
				m_seekBar.SecondaryProgress = 0;
			}

			m_seekBar.Progress = m_position;
			UpdateTimeLabels();
		}

		/// <summary>
		/// Derived from the seek bar, not the player, so labels follow the thumb during a drag.
		/// Remaining time is blank when negative, for example while m_duration is still zero.
		/// </summary>
		private void UpdateTimeLabels()
		{
			int elapsedMs = m_seekBar.Progress;
			int remainingMs = m_duration - elapsedMs;
			m_timeElapsed.Text = FormatTime(elapsedMs);
			m_timeRemaining.Text = remainingMs >= 0 ? FormatTime(remainingMs) : "";
		}

		/// <summary>
		/// Dragging pauses local playback without setting m_intentionalPause, so SeekToPosition
		/// restarts it on release unless the user had paused before.
		/// </summary>
		private void SeekBar_StartTrackingTouch(object sender, EventArgs e)
		{
			m_isSeekBarTracking = true;

			// Go ahead and pause video while tracking seek bar.
			// The user must press play themselves to start again.
			if (m_castConnectionStatus == ConnectionStatus.Disconnected)
				m_videoView.Pause();
		}

		/// <summary>
		/// Labels follow the thumb only during a user drag; timer refreshes update them in
		/// UpdateSeekBarPosition.
		/// </summary>
		private void SeekBar_ProgressChanged(object sender, EventArgs e)
		{
			if (!m_isSeekBarTracking)
				return;

			UpdateTimeLabels();
		}

		private void SeekBar_StopTrackingTouch(object sender, EventArgs e)
		{
			Log.Debug($"OnSeekBarStopTrackingTouch - {m_seekBar.Progress}");
			m_isSeekBarTracking = false;
			int position = m_seekBar.Progress;
			UpdateTimeLabels();
			// Labels are updated before the seek so they show the released position right away.
			SeekToPosition(position);
		}

		/// <summary>
		/// Reports the span watched up to the old position, then moves the baseline to the target
		/// so the skipped part is never reported as watched. It resumes only if the user had not
		/// paused.
		/// </summary>
		private void SeekToPosition(int position)
		{
			TrackCurrentPosition();
			m_lastTrackedPosition = position / 1000;
			m_videoView.SeekTo(position);
			if (!m_intentionalPause)
				m_videoView.Start();
		}

		private static string FormatTime(long milliseconds)
		{
			// https://developer.xamarin.com/api/property/Android.Media.MediaPlayer.CurrentPosition/
			// Duration - The total duration of the media (in milliseconds)
			// CurrentPosition - Position that the currently playing media has reached (in milliseconds)

			string format = milliseconds >= TimeSpan.FromHours(1).TotalMilliseconds ? OurResources.HoursMinutesSecondsFormat : OurResources.MinutesSecondsFormat;
			// The milliseconds become a DateTime from tick zero so the resource format strings
			// apply; the hours format is chosen from 3600000 ms on, so 3725000 ms is shown with
			// hours.
			var dt = new DateTime(TimeSpan.TicksPerMillisecond * milliseconds);
			return dt.ToString(format);
		}

		/// <summary>
		/// Registers this activity for Cast session events and builds a route selector limited to
		/// the receiver app configured in the Cast options; the callback adapter is added to the
		/// router in OnResume.
		/// </summary>
		private void InitializeMediaRouter()
		{
			m_castContext = CastContext.GetSharedInstance(this);
			m_castContext.SessionManager.AddSessionManagerListener(this);

			m_mediaRouter = MediaRouter.GetInstance(global::Android.App.Application.Context);
			m_mediaRouteSelector = new MediaRouteSelector.Builder().AddControlCategory(
				CastMediaControlIntent.CategoryForCast(m_castContext.CastOptions.ReceiverApplicationId)).Build();

			m_mediaRouterCallback = new MediaRouterCallbackAdapter();
			m_mediaRouterCallback.RouteAdded += OnRouteAdded;
			m_mediaRouterCallback.RouteRemoved += OnRouteRemoved;
			m_mediaRouterCallback.RouteChanged += OnRouteChanged;
			m_mediaRouterCallback.RouteSelected += OnRouteSelected;
			m_mediaRouterCallback.RouteUnselected += OnRouteUnselected;
			m_mediaRouteButton.RouteSelector = m_mediaRouteSelector;
		}

		public override void OnWindowFocusChanged(bool hasFocus)
		{
			base.OnWindowFocusChanged(hasFocus);

			// There's no way to intercept chooser dismissal via touch outside
			// so we have to force it to reinterpret touch events outside chooser
			// as a request to dismiss itself.
			if (!hasFocus)
			{
				// The chooser is looked up by the tag the media router library gives its dialog.
				if (SupportFragmentManager.FindFragmentByTag("android.support.v7.mediarouter:MediaRouteChooserDialogFragment") is MediaRouteChooserDialogFragment chooser)
					chooser.Dialog.SetCanceledOnTouchOutside(true);
			}
		}

		/// <summary>
		/// Recounts from the router's full route list instead of adjusting the running count.
		/// </summary>
		private void OnRouteChanged(object sender, GenericEventArgs<MediaRouter.RouteInfo> e)
		{
			var mr = sender as MediaRouter;
			m_mediaRouteCount = mr.Routes.Count;
			m_mediaRouteButton.Visibility = m_mediaRouteCount > 0 ? ViewStates.Visible : ViewStates.Gone;
		}

		private void OnRouteAdded(object sender, GenericEventArgs<MediaRouter.RouteInfo> e)
		{
			Log.Debug("OnRouteAdded - " + e.Value.Name);
			// The button appears only as the count goes from zero to one.
			if (++m_mediaRouteCount == 1)
				m_mediaRouteButton.Visibility = ViewStates.Visible;
		}

		private void OnRouteRemoved(object sender, GenericEventArgs<MediaRouter.RouteInfo> e)
		{
			Log.Debug("OnRouteRemoved - " + e.Value.Name);
			// The button disappears once the count falls back to zero.
			if (--m_mediaRouteCount == 0)
				m_mediaRouteButton.Visibility = ViewStates.Gone;
		}

		/// <summary>
		/// Saves the local position before pausing so StartRemoteVideo can start the receiver at
		/// the same millisecond; the route button stops taking clicks until the route is
		/// unselected.
		/// </summary>
		private void OnRouteSelected(object sender, GenericEventArgs<MediaRouter.RouteInfo> e)
		{
			m_mediaRouteButton.Clickable = false;
			Log.Debug("OnRouteSelected - " + e.Value.Name);
			m_position = m_videoView.CurrentPosition;

			CastDevice castDevice = CastDevice.GetFromBundle(e.Value.Extras);

			m_videoView.Pause();
			m_hideOverlayCaller.Cancel();

			m_remotePlaybackLabel.Text = string.Format(OurResources.CastRemotePlaybackMessageFormat, castDevice.FriendlyName);
			m_remotePlaybackLabel.Visibility = ViewStates.Visible;
		}

		private void OnRouteUnselected(object sender, GenericEventArgs<MediaRouter.RouteInfo> e)
		{
			Log.Debug("OnRouteUnselected - " + e.Value.Name);
			// Null when no remote client was ever attached, in which case the local view resumes
			// from its own position.
			int? rcPosition = (int?)m_remoteMediaClient?.ApproximateStreamPosition;

			m_remotePlaybackLabel.Visibility = ViewStates.Invisible;

			if (rcPosition.HasValue)
			{
				m_videoView.SeekTo(rcPosition.Value);
			}

			// Only start video if control is not paused at the time. 
			if (!m_intentionalPause)
			{
				m_videoView.Start();
			}

			m_mediaRouteButton.Clickable = true;
		}

		/// <summary>
		/// Does nothing until a client exists and media is loaded; otherwise it flips the remote
		/// player between playing and paused.
		/// </summary>
		private void ToggleRemotePlaying()
		{
			if (m_remoteMediaClient != null && m_isRemoteVideoLoaded)
			{
				if (m_isRemotePlaying)
					m_remoteMediaClient.Pause();
				else
					m_remoteMediaClient.Play();
			}
		}

		/// <summary>
		/// Async void, so callers do not wait; any exception is caught and logged here. With a
		/// playlist, the receiver gets a queue of every item starting at the current index;
		/// otherwise it gets the current stream alone, each from m_position.
		/// </summary>
		private async void StartRemoteVideo()
		{
			try
			{
				if (ViewModel.Playlist != null && ViewModel.Playlist.Count > 0)
				{
					// Load the remote player with the playlist.
					var playlist = ViewModel.Playlist;
					int startIndex = ViewModel.PlaylistIndex;

					var playlistToLoad = new List<MediaQueueItem>();
					// Each item's URL is fetched and awaited in turn, so queue order matches the
					// playlist.
					for (int i = 0; i < playlist.Count(); ++i)
					{
						var item = playlist.ElementAt(i);
						var movieMetadata = new MediaMetadata(MediaMetadata.MediaTypeMovie);
						movieMetadata.PutString(MediaMetadata.KeyTitle, item.Title);

						string streamUrl = await GetStreamUrlAsync(item.ItemId);

						playlistToLoad.Add(new MediaQueueItem.Builder(new MediaInfo.Builder(streamUrl)
							 .SetContentType(ViewModel.ContentType)
							 .SetStreamType(MediaInfo.StreamTypeNone)
							 .SetMetadata(movieMetadata)
							 .Build())
							 .SetAutoplay(true)
							 .SetPreloadTime(5)
							 .Build());
					}

					// Load the playlist and start at the position that was captured from the video view.
					// https://developers.google.com/android/reference/com/google/android/gms/cast/framework/media/RemoteMediaClient#queueLoad(com.google.android.gms.cast.MediaQueueItem[], int, int, long, org.json.JSONObject)
					await m_remoteMediaClient.QueueLoad(playlistToLoad.ToArray(), startIndex, MediaStatus.RepeatModeRepeatOff, m_position, null);
				}
				else
				{
					var movieMetadata = new MediaMetadata(MediaMetadata.MediaTypeMovie);
					movieMetadata.PutString(MediaMetadata.KeyTitle, ViewModel.Title);

					var mediaInfo = new MediaInfo.Builder(m_videoView.VideoUrl)
						 .SetContentType(ViewModel.ContentType)
						 .SetStreamType(MediaInfo.StreamTypeNone)
						 .SetMetadata(movieMetadata)
						 .Build();

					// Load the media and start at the position that was captured from the video view.
					await m_remoteMediaClient.Load(mediaInfo, true, m_position);
				}
			}
			catch (System.Exception e)
			{
				Log.Error("{0}", e);
			}
		}

		/// <summary>
		/// Returns the first format's URL, or null when the response has no OK part, no formats, or
		/// the call throws WebServiceException; other exceptions reach StartRemoteVideo's catch.
		/// </summary>
		private static async Task<string> GetStreamUrlAsync(string itemId)
		{
			try
			{
				var tvApi = Mvx.IoCProvider.Resolve<TVApiClient>();

				Log.Debug("Getting stream URL for {0}", itemId);
				// ConfigureAwait(false) is fine here because the rest of this method touches no
				// views.
				var response = await tvApi.GetItemFormatsAsync(itemId).ConfigureAwait(false);
				return response.OK?.Formats?.Select(x => x.Url).FirstOrDefault();
			}
			catch (WebServiceException e)
			{
				Log.Error("Error getting item formats: {0}", e);
				return null;
			}
		}

		/// <summary>
		/// Guards against a missing view model or a destroyed activity, since completion and remote
		/// status events can arrive late.
		/// </summary>
		private void GoToNext()
		{
			if (ViewModel == null)
			{
				Log.Error("ViewModel is unexpectedly null in GoToNext()");
				return;
			}
			if (IsDestroyed)
			{
				Log.Error("IsDestroyed is true in GoToNext()");
				return;
			}
			// Reset what we're doing here
			if (ViewModel.HasNextVideo)
			{
				// The position is zeroed so the next video's Prepared starts from its start time
				// rather than where this one ended.
				m_position = 0;
				m_seekBar.Progress = m_position;
				UpdateTimeLabels();
				ViewModel.NextCommand.Execute();
			}
			else
			{
				ShowNextFragment();
			}
		}

		/// <summary>
		/// Shows a flipper dialog whose first page is RatingFragment, passed by assembly-qualified
		/// type name, with rating id, title and kids mode as arguments.
		/// </summary>
		private void ShowNextFragment()
		{
			var args = new Bundle();
			args.PutString(RatingFragment.KeyRatingItemId, ViewModel.RatingItemId);
			args.PutString(RatingFragment.KeyRatingItemTitle, ViewModel.Title);
			args.PutBoolean(RatingFragment.KeyIsKidsMode, ViewModel.IsKidsMode);

			args.PutString(FragmentFlipperDialog.FirstFragmentTypeAssemblyQualifiedNameArgument, typeof(RatingFragment).AssemblyQualifiedName);
			var ratingFragment = new FragmentFlipperDialog { Arguments = args };
			// The tag lets OnRatingFragmentClosed find and dismiss this dialog.
			ratingFragment.Show(SupportFragmentManager, c_ratingFragmentTag);
		}

		/// <summary>
		/// Reacts only to close messages whose sender type is exactly RatingFragment or
		/// ShareRatingFragment; subclasses and other senders are ignored.
		/// </summary>
		private void OnRatingFragmentClosed(ClosedMessage message)
		{
			if (message.Sender.GetType() == typeof(RatingFragment) || message.Sender.GetType() == typeof(ShareRatingFragment))
			{
				// The activity is not active because we're in the rating fragment
				// and the fragment action had the activity launched, so we pop the
				// fragment back and finish the activity to get back to the home.
				SupportFragmentManager.FindFragmentByTag(c_ratingFragmentTag).IfNotNull(x => ((FragmentFlipperDialog)x).Dismiss());
				Finish();
			}
		}

		/// <summary>
		/// A positive error code is logged; local playback stays paused after the session ends.
		/// </summary>
		public void OnSessionEnded(Java.Lang.Object session, int error)
		{
			Log.Debug("OnSessionEnded");
			if (error > 0)
			{
				// https://developers.google.com/android/reference/com/google/android/gms/cast/CastStatusCodes.html?hl=nl
				// https://developers.google.com/android/reference/com/google/android/gms/cast/CastStatusCodes.html#SUCCESS
				Log.Error("{0}", error);
			}
			m_videoView.Pause();
		}

		/// <summary>
		/// Detaches from the remote client and marks the session disconnected so local controls and
		/// the video view work again.
		/// </summary>
		public void OnSessionEnding(Java.Lang.Object session)
		{
			if (m_remoteMediaClient != null)
			{
				m_remoteMediaClient.RemoveListener(this);
			}

			m_isRemoteVideoLoaded = false;
			m_castConnectionStatus = ConnectionStatus.Disconnected;
			m_videoView.Visibility = ViewStates.Visible;
		}

		public void OnSessionResumeFailed(Java.Lang.Object session, int error)
		{
			Log.Debug("OnSessionResumeFailed");
			// https://developers.google.com/android/reference/com/google/android/gms/cast/CastStatusCodes.html?hl=nl
			// https://developers.google.com/android/reference/com/google/android/gms/cast/CastStatusCodes.html#SUCCESS
			Log.Error("{0}", error);
			// With the state Disconnected again, the local controls respond once more.
			m_castConnectionStatus = ConnectionStatus.Disconnected;
		}

		/// <summary>
		/// Reattaches to a session that already exists, so remote media counts as loaded and
		/// StartRemoteVideo is not called; the local view is hidden and paused.
		/// </summary>
		public void OnSessionResumed(Java.Lang.Object session, bool wasSuspended)
		{
			Log.Debug("OnSessionResumed");

			var castSession = session as CastSession;
			m_remoteMediaClient = castSession.RemoteMediaClient;
			m_remoteMediaClient.AddListener(this);
			m_castConnectionStatus = ConnectionStatus.Connected;
			m_videoView.Visibility = ViewStates.Invisible;
			m_remotePlaybackLabel.Text = string.Format(OurResources.CastRemotePlaybackMessageFormat, castSession.CastDevice.FriendlyName);
			m_remotePlaybackLabel.Visibility = ViewStates.Visible;
			m_isRemoteVideoLoaded = true;
			m_videoView.Pause();
			m_hideOverlayCaller.Cancel();

			m_isWorking = false;
			UpdateProgressBarVisibility();
		}

		public void OnSessionResuming(Java.Lang.Object session, string sessionId)
		{
			// While Connecting, local controls and video view events are already ignored.
			m_castConnectionStatus = ConnectionStatus.Connecting;
		}

		public void OnSessionStartFailed(Java.Lang.Object session, int error)
		{
			m_castConnectionStatus = ConnectionStatus.Disconnected;
			Log.Debug("OnSessionStartFailed");

			// https://developers.google.com/android/reference/com/google/android/gms/cast/CastStatusCodes.html?hl=nl
			// https://developers.google.com/android/reference/com/google/android/gms/cast/CastStatusCodes.html#SUCCESS
			Log.Error("{0}", error);
		}

		/// <summary>
		/// The listener is attached before loading so status updates from the new media arrive;
		/// StartRemoteVideo is not awaited, and the state turns Connected while it is still
		/// running.
		/// </summary>
		public void OnSessionStarted(Java.Lang.Object session, string sessionId)
		{
			Log.Debug("OnSessionStarted");

			var castSession = session as CastSession;
			m_remoteMediaClient = castSession.RemoteMediaClient;
			m_remoteMediaClient.AddListener(this);
			StartRemoteVideo();
			m_castConnectionStatus = ConnectionStatus.Connected;
			m_videoView.Visibility = ViewStates.Invisible;
		}

		public void OnSessionStarting(Java.Lang.Object session)
		{
			m_castConnectionStatus = ConnectionStatus.Connecting;
		}

		public void OnSessionSuspended(Java.Lang.Object session, int reason)
		{
			Log.Debug("OnSessionSuspended");
			// A suspended session gives control and the video view back to local playback.
			m_castConnectionStatus = ConnectionStatus.Disconnected;
			m_videoView.Visibility = ViewStates.Visible;
		}

		public void OnAdBreakStatusUpdated()
		{
			// No implementation required.
		}

		public void OnMetadataUpdated()
		{
			// No implementation required.
		}

		public void OnPreloadStatusUpdated()
		{
			// No implementation required.
		}

		public void OnQueueStatusUpdated()
		{
			// No implementation required.
		}

		public void OnSendingRemoteMediaRequest()
		{
			// No implementation required.
		}

		/// <summary>
		/// The first status with a known player state opens the expanded controls once. Later
		/// statuses copy the remote position and play state into the local buttons. When the remote
		/// player goes idle because media finished, it moves to the next video, or it ends the
		/// session and defers the rating dialog.
		/// </summary>
		public void OnStatusUpdated()
		{
			MediaStatus mediaStatus = m_remoteMediaClient.MediaStatus;

			if (mediaStatus != null && mediaStatus.PlayerState != MediaStatus.PlayerStateUnknown)
			{
				if (!m_isRemoteVideoLoaded)
				{
					// Open the expanded controls to manage the remote playback.
					m_isRemoteVideoLoaded = true;
					StartActivity(typeof(ExpandedControlsActivity));
				}

				string logStatus = JsonUtility.ToJson(mediaStatus.ToJToken());
				Log.Debug("RemoteMediaPlayer_StatusUpdated - " + logStatus);

				// Keep track of remote player position.
				if (m_isRemoteVideoLoaded)
				{
					m_position = (int)mediaStatus.StreamPosition;
					m_isRemotePlaying = mediaStatus.PlayerState == MediaStatus.PlayerStatePlaying;
					m_playButton.Visibility = m_isRemotePlaying ? ViewStates.Gone : ViewStates.Visible;
					m_pauseButton.Visibility = m_isRemotePlaying ? ViewStates.Visible : ViewStates.Gone;
				}

				if (mediaStatus.PlayerState == MediaStatus.PlayerStateIdle && mediaStatus.IdleReason == MediaStatus.IdleReasonFinished)
				{
					if (ViewModel.HasNextVideo)
						// User the internal go to 'next' function to keep track of progress.
						GoToNext();
					else
					{
						// When the remote play has finished ending the session is delayed 
						// until the fragment screen is resumed.
						m_remoteVideoFinished = true;

						// Passing true also stops playback on the receiver.
						m_castContext.SessionManager.EndCurrentSession(true);
					}
				}
			}
		}

		/// <summary>
		/// After a button forces an orientation, waits until the device angle is within ten degrees
		/// of a matching angle, then hands rotation back to the sensor and stops listening.
		/// </summary>
		private class OurOrientationEventListener : OrientationEventListener
		{
			private const int c_margin = 10;

			private readonly Activity m_activity;

			public OurOrientationEventListener(Activity activity) : base(activity)
			{
				m_activity = activity;
			}

			public override void OnOrientationChanged(int orientation)
			{
				// Once the device is physically held in the requested orientation,
				// hand control back to the sensor.
				if (m_activity.RequestedOrientation == ScreenOrientation.UserLandscape)
				{
					// Landscape counts as 80–100 or 260–280 degrees; for example 85 releases the
					// lock.
					if ((orientation >= 90 - c_margin && orientation <= 90 + c_margin) ||
						 (orientation >= 270 - c_margin && orientation <= 270 + c_margin))
					{
						EnableSensorOrientation();
					}
				}
				else if (m_activity.RequestedOrientation == ScreenOrientation.UserPortrait)
				{
					// Portrait counts as 350 and above, 10 and below, or 170–190 degrees.
					if (orientation >= 360 - c_margin || orientation <= c_margin ||
						 (orientation >= 180 - c_margin && orientation <= 180 + c_margin))
					{
						EnableSensorOrientation();
					}
				}
			}

			/// <summary>
			/// Full sensor rotation follows the device again; disabling stops callbacks until the
			/// next forced orientation enables the listener again.
			/// </summary>
			private void EnableSensorOrientation()
			{
				m_activity.RequestedOrientation = ScreenOrientation.FullSensor;
				Disable();
			}
		}
	}
}
