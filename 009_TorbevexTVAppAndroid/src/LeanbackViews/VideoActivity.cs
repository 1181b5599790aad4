/*
 * Plays the view model's stream in a video view, mirrors playback into a media session and a
 * controls fragment, and reports watched progress. OnCreate sets up the session, binds StreamUrl,
 * subscribes to view events and creates a 10 s progress timer. Prepared resumes from the later of
 * the saved position and the start time, then starts playback. Play, pause, stop and error events
 * publish the session state and start or stop the timers, while a 500 ms timer moves the controls'
 * position. On completion the next video runs or a rating dialog opens, and the activity finishes
 * when that dialog's rating or share fragment reports it closed.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Content.PM;
using Android.Media;
using Android.Media.Session;
using Android.OS;
using Android.Support.V4.Media.Session;
using Torbevex.TVApp.Android.Views;
using Torbevex.TVApp.Android.Views.VideoPlayer;
using Torbevex.TVApp.Core;
using Torbevex.TVApp.Core.ViewModels;
using Libronix.Utility;
using Libronix.Utility.IfNotNull;
using Libronix.Utility.Logging;
using Lorvinix.Mobile.Android.Views;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Plugin.Messenger;
using MvvmCross.WeakSubscription;
using Timer = System.Timers.Timer;

#nullable disable

namespace Torbevex.TVApp.Android.LeanbackViews
{
	[Activity(Icon = "@drawable/icon", Theme = "@style/Theme.Leanback", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden)]
	public class VideoActivity : MvvmCross.Droid.Support.V4.MvxFragmentActivity
	{
		/// <summary>
		/// Bundle key for m_position, so a recreated activity resumes near its last known playback
		/// position.
		/// </summary>
		private const string c_positionKey = "Position";
		private static readonly Logger Log = LogManager.GetLogger(nameof(VideoActivity));
		private const string c_mediaSessionTag = "TorbevexTVMediaSession";
		private const string c_ratingFragmentTag = "RatingFragment";
		private BindableVideoView m_videoView;
		private Disposables m_disposables;
		private MvvmCross.Base.IMvxMainThreadDispatcher m_mainThreadDispatcher;
		private MediaControllerCompat m_mediaControllerCompat;
		private MediaSessionCompat m_mediaSessionCompat;
		/// <summary>
		/// m_position is in milliseconds, while m_lastTrackedPosition is in seconds and marks where
		/// the next reported progress segment begins.
		/// </summary>
		private int m_position;
		private int m_lastTrackedPosition;
		/// <summary>
		/// Holds a PlaybackStateCompat state constant, which UpdatePlaybackState publishes to the
		/// session.
		/// </summary>
		private int m_playbackState;
		private Timer m_playbackControlsTimer;
		private Timer m_progressTimer;
		private VideoPlaybackFragment m_videoPlaybackFragment;

		public new VideoViewModel ViewModel
		{
			get => (VideoViewModel)base.ViewModel;
			set => base.ViewModel = value;
		}

		public void Play() => m_videoView.Start();

		public void Pause() => m_videoView.Pause();

		public void Rewind()
		{
			// Jumps back 10 s but never below 0: at 4000 ms the target is max(-6000, 0) = 0.
			int newPosition = Math.Max(m_videoView.CurrentPosition - 10000, 0);
			SeekToPosition(newPosition);
			m_videoPlaybackFragment.CurrentPosition = newPosition;
		}

		public void FastForward()
		{
			// Jumps ahead 10 s but never past the duration: at 95000 ms of 100000 the target is
			// 100000.
			int newPosition = Math.Min(m_videoView.CurrentPosition + 10000, m_videoView.Duration);
			SeekToPosition(newPosition);
			m_videoPlaybackFragment.CurrentPosition = newPosition;
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// Restores the position saved in OnSaveInstanceState; VideoView_Prepared later treats
			// it as a lower bound.
			if (savedInstanceState != null)
				m_position = savedInstanceState.GetInt(c_positionKey);

			var mediaSessionCallback = new MediaSessionCallback(this);
			m_mediaSessionCompat = new MediaSessionCompat(this, c_mediaSessionTag);
			m_mediaSessionCompat.SetCallback(mediaSessionCallback);
			// These flags let the session receive transport controls and media buttons, which are
			// routed to MediaSessionCallback.
			m_mediaSessionCompat.SetFlags((int)(MediaSessionFlags.HandlesTransportControls | MediaSessionFlags.HandlesMediaButtons));
			m_mediaSessionCompat.Active = true;

			m_mediaControllerCompat = new MediaControllerCompat(this, m_mediaSessionCompat.SessionToken);
			// Making the session's controller the activity's MediaController directs media key
			// events to this session.
			MediaController = (global::Android.Media.Session.MediaController)m_mediaControllerCompat.MediaController;

			SetContentView(Resource.Layout.activity_video);

			m_mainThreadDispatcher = Mvx.IoCProvider!.Resolve<MvvmCross.Base.IMvxMainThreadDispatcher>();

			m_videoView = FindViewById<BindableVideoView>(Resource.Id.videoView);
			m_videoPlaybackFragment = (VideoPlaybackFragment)SupportFragmentManager!.FindFragmentById(Resource.Id.videoPlaybackContainer)!;

			this.CreateBindingSet<VideoActivity, VideoViewModel>()
				.Bind(m_videoView).For(r => r.VideoUrl).To(vm => vm.StreamUrl).Apply();

			var disposables = new Disposables();
			// These are weak subscriptions, all held in m_disposables and disposed in OnDestroy.
			disposables.Add(m_videoView.WeakSubscribe(nameof(BindableVideoView.Prepared), VideoView_Prepared));
			disposables.Add(m_videoView.WeakSubscribe(nameof(BindableVideoView.PlaybackStarted), VideoView_PlaybackStarted));
			disposables.Add(m_videoView.WeakSubscribe(nameof(BindableVideoView.PlaybackStopped), VideoView_PlaybackStopped));
			disposables.Add(m_videoView.WeakSubscribe(nameof(BindableVideoView.PlaybackPaused), VideoView_PlaybackPaused));
			disposables.Add(m_videoView.WeakSubscribe(nameof(BindableVideoView.Completion), VideoView_Completion));
			disposables.Add(ViewModel.WeakSubscribe(() => ViewModel.HasNextVideo, OnHasNextVideoChanged));
			disposables.Add(m_videoView.WeakSubscribe<BindableVideoView, MediaPlayer.ErrorEventArgs>(nameof(BindableVideoView.Error), VideoView_Error));

			// ClosedMessage arrives here from any sender; OnRatingFragmentClosed filters by sender
			// type.
			disposables.Add(Mvx.IoCProvider!.Resolve<IMvxMessenger>().Subscribe<ClosedMessage>(OnRatingFragmentClosed));
			m_disposables = disposables;
			// Fires every 10 s to report viewing progress while playback runs.
			m_progressTimer = new(10000);
			m_progressTimer.Elapsed += ProgressTimer_Elapsed;
			m_disposables.Add(m_progressTimer);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// The controls timer only exists after the first Prepared, hence the null check.
			if (m_playbackControlsTimer != null)
				m_playbackControlsTimer.Elapsed -= PlaybackControlsTimer_Elapsed;

			m_progressTimer.Elapsed -= ProgressTimer_Elapsed;

			m_mediaSessionCompat?.Release();

			DisposableUtility.Dispose(ref m_disposables);
		}

		protected override void OnPause()
		{
			base.OnPause();
			// Leaving the screen saves the progress watched since the last save.
			TrackCurrentPosition();
		}

		protected override void OnSaveInstanceState(Bundle outState)
		{
			// Saves the position last copied by the controls timer, not a fresh read from the
			// view.
			outState.PutInt(c_positionKey, m_position);
			base.OnSaveInstanceState(outState);
		}

		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();
		}

		private void VideoView_Prepared(object sender, EventArgs e)
		{
			// If Prepared fires again, the previous controls timer is detached and disposed before
			// a new one is created.
			if (m_playbackControlsTimer != null)
			{
				m_playbackControlsTimer.Elapsed -= PlaybackControlsTimer_Elapsed;
				m_playbackControlsTimer.Dispose();
				m_playbackControlsTimer = null;
			}

			// StartTime is in seconds, and playback resumes at the later point: a saved 30000 ms
			// with a StartTime of 45 gives 45000 ms.
			m_position = Math.Max(m_position, ViewModel.StartTime * 1000);
			// Reports the start in whole seconds and makes it the beginning of the first progress
			// segment.
			ViewModel.TrackPlay(m_position / 1000);
			m_lastTrackedPosition = m_position / 1000;

			m_playbackControlsTimer = new Timer(500);
			m_playbackControlsTimer.Elapsed += PlaybackControlsTimer_Elapsed;
			// Disposed together with the activity in OnDestroy.
			m_disposables.Add(m_playbackControlsTimer);

			if (m_videoPlaybackFragment != null)
			{
				// Lets the fragment's callback receive session changes, such as the state set by
				// UpdatePlaybackState.
				m_mediaControllerCompat.RegisterCallback(m_videoPlaybackFragment.MediaControllerCompatCallback!);
				m_videoPlaybackFragment.Duration = m_videoView.Duration;
				m_videoPlaybackFragment.CurrentPosition = m_position;
				m_videoPlaybackFragment.ShowHasNext(ViewModel.HasNextVideo);
				m_videoPlaybackFragment.View!.RequestFocus();
			}

			// Seeks only when a saved or start position exists and the stream allows forward
			// seeking; otherwise playback begins at the stream start.
			if(m_position > 0 && m_videoView.CanSeekForward())
				m_videoView.SeekTo(m_position);

			m_videoView.Start();
		}

		private void VideoView_PlaybackStarted(object sender, EventArgs e)
		{
			m_playbackState = PlaybackStateCompat.StatePlaying;
			// Both timers run only while playing, so neither progress nor control updates occur
			// while paused or stopped.
			StartUpdateTimers();
			UpdatePlaybackState();
		}

		private void VideoView_PlaybackPaused(object sender, EventArgs e)
		{
			m_playbackState = PlaybackStateCompat.StatePaused;
			StopUpdateTimers();
			UpdatePlaybackState();
		}

		private void VideoView_PlaybackStopped(object sender, EventArgs e)
		{
			m_playbackState = PlaybackStateCompat.StateStopped;
			StopUpdateTimers();
			UpdatePlaybackState();
		}

		private void VideoView_Completion(object sender, EventArgs e)
		{
			// Completion takes the same path as skip-to-next from the media session.
			GoToNext();
		}

		private void VideoView_Error(object sender, MediaPlayer.ErrorEventArgs e)
		{
			m_playbackState = PlaybackStateCompat.StateError;
			StopUpdateTimers();
			UpdatePlaybackState();
		}

		private void OnHasNextVideoChanged(object sender, PropertyChangedEventArgs e)
		{
			m_videoPlaybackFragment.ShowHasNext(ViewModel.HasNextVideo);
		}

		private void StartUpdateTimers()
		{
			m_playbackControlsTimer?.Start();
			m_progressTimer.Start();
		}

		private void StopUpdateTimers()
		{
			m_playbackControlsTimer?.Stop();
			m_progressTimer.Stop();
		}

		private void PlaybackControlsTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// System.Timers raises Elapsed on a thread-pool thread, so the view and fragment are
			// touched on the main thread instead.
			m_mainThreadDispatcher.RequestMainThreadAction(() => UpdatePlaybackControlsPosition());
		}

		private void UpdatePlaybackControlsPosition()
		{
			m_position = m_videoView.CurrentPosition;
			m_videoPlaybackFragment.CurrentPosition = m_position;
		}

		private void ProgressTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			m_mainThreadDispatcher.RequestMainThreadAction(() => TrackCurrentPosition());
		}

		private void SeekToPosition(int position)
		{
			// Reports progress up to the old position first, then starts the next segment at the
			// seek target, so the skipped span is not counted as watched.
			TrackCurrentPosition();
			m_lastTrackedPosition = position / 1000;
			m_videoView.SeekTo(position);
			m_videoView.Start();
		}

		private void TrackCurrentPosition()
		{
			int? currentPosition = m_videoView.CurrentPosition;
			if (currentPosition.HasValue)
			{
				var currentPositionSeconds = currentPosition.Value / 1000;
				// Reports a segment starting at the last tracked second, with a length clamped at
				// zero: tracked 60 and now 75 gives (60, 15), while tracked 60 and now 55 gives
				// (60, 0).
				ViewModel.TrackProgressSegment(m_lastTrackedPosition, Math.Max(currentPositionSeconds - m_lastTrackedPosition, 0));
				m_lastTrackedPosition = currentPositionSeconds;
			}
		}

		private void UpdatePlaybackState()
		{
			var state = new PlaybackStateCompat.Builder();
			// Play and pause are always offered; rewind and fast-forward are added only when the
			// stream can seek in that direction.
			long actions = PlaybackStateCompat.ActionPlay | PlaybackStateCompat.ActionPause | PlaybackStateCompat.ActionPlayPause;
			if (m_videoView != default && m_videoView.CanSeekBackward())
				actions |= PlaybackStateCompat.ActionRewind;
			if (m_videoView != default && m_videoView.CanSeekForward())
				actions |= PlaybackStateCompat.ActionFastForward;
			state.SetActions(actions);
			// The position is the view's current position in milliseconds, at normal speed 1.
			state.SetState(m_playbackState, m_videoView.CurrentPosition, 1);
			m_mediaSessionCompat.SetPlaybackState(state.Build());
		}

		private void GoToNext()
		{
			if (ViewModel == null)
			{
				Log.Error("ViewModel is unexpectedly null in GoToNext()");
				return;
			}

			// Completion or skip can arrive after destruction, and then nothing is done.
			if (IsDestroyed)
			{
				Log.Error("IsDestroyed is true in GoToNext()");
				return;
			}
			if (ViewModel.HasNextVideo)
			{
				// Resets the position so the next video starts from 0, or from its StartTime once
				// Prepared raises it.
				m_position = 0;
				m_videoPlaybackFragment.CurrentPosition = m_position;
				ViewModel.NextCommand.Execute();
			}
			else
			{
				// With no next video, a flipper dialog opens with RatingFragment as its first
				// fragment, named by type in the arguments. The tag lets OnRatingFragmentClosed
				// find the dialog later.
				var args = new Bundle();
				args.PutString(RatingFragment.KeyRatingItemId, ViewModel.RatingItemId);
				args.PutString(RatingFragment.KeyRatingItemTitle, ViewModel.Title);
				args.PutBoolean(RatingFragment.KeyIsKidsMode, ViewModel.IsKidsMode);
				args.PutString(FragmentFlipperDialog.FirstFragmentTypeAssemblyQualifiedNameArgument, typeof(RatingFragment).AssemblyQualifiedName);
				var flipper = new FragmentFlipperDialog() { Arguments = args };
				flipper.Show(SupportFragmentManager!, c_ratingFragmentTag);
			}
		}

		private void OnRatingFragmentClosed(ClosedMessage message)
		{
			// Only closes from RatingFragment or ShareRatingFragment dismiss the dialog and finish
			// the activity; other ClosedMessages are ignored.
			if (message.Sender.GetType() == typeof(RatingFragment) || message.Sender!.GetType() == typeof(ShareRatingFragment))
			{
				SupportFragmentManager!.FindFragmentByTag(c_ratingFragmentTag).IfNotNull(x =>
				{
					var flipper = (FragmentFlipperDialog)x;
					flipper.Dismiss();
				});
				Finish();
			}
		}

		/// <summary>
		/// Forwards media-session commands such as media buttons and transport controls to the
		/// activity's play, pause, seek and next methods.
		/// </summary>
		private class MediaSessionCallback : MediaSessionCompat.Callback
		{
			private readonly VideoActivity m_activity;

			public MediaSessionCallback(VideoActivity activity)
			{
				m_activity = activity;
			}

			public override void OnPlay()
			{
				base.OnPlay();
				m_activity.Play();
			}

			public override void OnPause()
			{
				base.OnPause();
				m_activity.Pause();
			}

			public override void OnRewind()
			{
				base.OnRewind();
				m_activity.Rewind();
			}

			public override void OnFastForward()
			{
				base.OnFastForward();
				m_activity.FastForward();
			}

			public override void OnSkipToNext()
			{
				base.OnSkipToNext();
				m_activity.GoToNext();
			}
		}
	}
}
