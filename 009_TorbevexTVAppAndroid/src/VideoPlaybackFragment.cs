/*
 * Builds a leanback playback overlay with a single controls row and forwards its button presses to
 * the hosting VideoActivity's media controller transport controls. The row starts with only
 * play/pause. Setting Duration to a positive value adds rewind and fast-forward, and ShowHasNext
 * adds or removes skip-next. Once MediaControllerCompatCallback is registered with a media
 * controller, it switches the play/pause icon as the playback state changes. OnCreate must run
 * before the properties or ShowHasNext do anything, since they depend on the row, the adapters and
 * the actions it creates.
 */
using System;

using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V17.Leanback.App;
using Android.Support.V17.Leanback.Widget;
using Android.Support.V4.Media.Session;
using Android.Support.V4.Content;
using Java.Interop;
using Torbevex.TVApp.Android.LeanbackViews;
using Torbevex.TVApp.Core;
using MvvmCross.Droid.Support.V17.Leanback.Fragments;
using Action = Android.Support.V17.Leanback.Widget.Action;

namespace Torbevex.TVApp.Android
{
	/// <summary>
	/// Maintains a single row of controls that drives auto-generated transport controls
	/// in the PlaybackOverlayFragment.
	/// </summary>
	[Register("torbevex.tvapp.android.leanbackviews.VideoPlaybackFragment")]
	public class VideoPlaybackFragment : MvxPlaybackSupportFragment
	{
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			m_playbackControlsRowPresenter = new PlaybackControlsRowPresenter();
			m_playbackControlsRowPresenter.BackgroundColor = new Color(ContextCompat.GetColor(Context, Resource.Color.theme_selected));
			m_playbackControlsRowPresenter.ProgressColor = new Color(ContextCompat.GetColor(Context, Resource.Color.theme_button));
			// Subscribed here and removed again in OnDestroy.
			m_playbackControlsRowPresenter.ActionClicked += OnActionClicked;

			// Setup PlaybackControlsRow.
			var presenterSelector = new ClassPresenterSelector();
			// The selector maps only PlaybackControlsRow to a presenter, so any other row type
			// added to m_playbackAdapter would have nothing to render it.
			presenterSelector.AddClassPresenter(Java.Lang.Class.FromType(typeof(PlaybackControlsRow)), m_playbackControlsRowPresenter);

			// Setup the Adapter to map rows to Presenters.
			m_playbackAdapter = new ArrayObjectAdapter(presenterSelector);

			m_playbackControlsRow = new PlaybackControlsRow();

			var primaryActionsPresenterSelector = new ControlButtonPresenterSelector();
			m_primaryActionsAdapter = new ArrayObjectAdapter(primaryActionsPresenterSelector);

			// Setup PlaybackControlsRow.PrimaryActionsAdapter with its presenter.
			m_fastForwardAction = new PlaybackControlsRow.FastForwardAction(Activity);
			m_playPauseAction = new PlaybackControlsRow.PlayPauseAction(Activity);
			m_rewindAction = new PlaybackControlsRow.RewindAction(Activity);
			// All four actions are created here so OnActionClicked can compare their ids, but only
			// play/pause starts out in the adapter.
			m_skipNextAction = new PlaybackControlsRow.SkipNextAction(Activity);

			m_primaryActionsAdapter.Add(m_playPauseAction);

			m_playbackControlsRow.PrimaryActionsAdapter = m_primaryActionsAdapter;

			// PlaybackControlsRow is used to represent a single row of content in the fragment.
			m_playbackAdapter.Add(m_playbackControlsRow);

			// Assigning Adapter hands the single row to the base fragment for display.
			Adapter = m_playbackAdapter;

			m_mediaControllerCallback = new MediaControllerCallback(this);
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			if (m_playbackControlsRowPresenter != null)
			{
				// Removing the handler drops the presenter's reference to this fragment.
				m_playbackControlsRowPresenter.ActionClicked -= OnActionClicked;
			}
		}

		public int? Duration
		{
			// Null until OnCreate has built the row.
			get { return m_playbackControlsRow?.TotalTime; }
			set
			{
				// A null value, or a call made before OnCreate, is ignored. A value of 0 or less
				// sets the total time but leaves the buttons unchanged.
				if (m_playbackControlsRow != null && value != null)
				{
					m_playbackControlsRow.TotalTime = (int)value;
					// Allow seek actions once the duration is known.
					if (value > 0)
					{
						// Clearing first rebuilds the order as rewind, play/pause, fast-forward on
						// every positive set. This also drops skip-next, so ShowHasNext(true) must
						// be called again afterwards to restore it.
						m_primaryActionsAdapter.Clear();
						m_primaryActionsAdapter.Add(m_rewindAction);
						m_primaryActionsAdapter.Add(m_playPauseAction);
						m_primaryActionsAdapter.Add(m_fastForwardAction);
					}
					// Notifies every row so the presenter redraws the new total time and buttons.
					m_playbackAdapter.NotifyArrayItemRangeChanged(0, m_playbackAdapter.Size());
				}
			}
		}

		public int? CurrentPosition
		{
			get { return m_playbackControlsRow?.CurrentTime; }
			set
			{
				if (m_playbackControlsRow != null && value != null)
				{
					// Unlike Duration, this setter sends no adapter notification.
					m_playbackControlsRow.CurrentTime = (int)value;
				}
			}
		}

		public void ShowHasNext(bool hasNext)
		{
			if (m_primaryActionsAdapter != null && m_skipNextAction != null)
			{
				// IndexOf returns -1 when the action is absent. The adapter changes only when the
				// wanted state differs, so repeated calls do nothing.
				var isInAdapter = (m_primaryActionsAdapter.IndexOf(m_skipNextAction) != -1);
				if (hasNext != isInAdapter)
				{
					if (hasNext)
					{
						// Added at the end, which puts it after fast-forward when the seek actions
						// are shown.
						m_primaryActionsAdapter.Add(m_skipNextAction);
					}
					else
					{
						m_primaryActionsAdapter.Remove(m_skipNextAction);
					}
					m_primaryActionsAdapter.NotifyArrayItemRangeChanged(0, m_primaryActionsAdapter.Size());
				}
			}
		}

		public MediaControllerCompat.Callback MediaControllerCompatCallback
		{
			get { return m_mediaControllerCallback; }
		}

		void OnActionClicked(object sender, ActionClickedEventArgs e)
		{
			var action = e.Action;

			// The cast throws InvalidCastException if the fragment is hosted by any other activity
			// type.
			var videoActivity = (Torbevex.TVApp.Android.LeanbackViews.VideoActivity)Activity;
			if (action.Id == m_playPauseAction.Id)
			{
				// Index follows the icon shown. Play means playback is paused, so pressing the
				// button starts it, and otherwise it pauses.
				if (m_playPauseAction.Index == PlaybackControlsRow.PlayPauseAction.Play)
				{
					videoActivity.MediaController.GetTransportControls().Play();
				}
				else
				{
					videoActivity.MediaController.GetTransportControls().Pause();
				}
			}
			else if (action.Id == m_rewindAction.Id)
			{
				videoActivity.MediaController.GetTransportControls().Rewind();
			}
			else if (action.Id == m_fastForwardAction.Id)
			{
				videoActivity.MediaController.GetTransportControls().FastForward();
			}
			else if (action.Id == m_skipNextAction.Id)
			{
				videoActivity.MediaController.GetTransportControls().SkipToNext();
			}
		}

		// Change play/pause action icon.
		void NotifyActionChanged(Action action)
		{
			var adapter = m_primaryActionsAdapter;
			// The notification is skipped when the action is not in the adapter.
			var index = adapter.IndexOf(action);
			if (index >= 0)
			{
				adapter.NotifyArrayItemRangeChanged(index, 1);
			}
		}

		/// <summary>
		/// Holds the fragment so that playback state changes can reach its private play/pause
		/// action and NotifyActionChanged.
		/// </summary>
		class MediaControllerCallback : MediaControllerCompat.Callback
		{
			readonly VideoPlaybackFragment m_fragment;

			public MediaControllerCallback(VideoPlaybackFragment fragment)
			{
				m_fragment = fragment;
			}

			public override void OnPlaybackStateChanged(PlaybackStateCompat state)
			{
				base.OnPlaybackStateChanged(state);
				var action = m_fragment.m_playPauseAction;
				// Other states, such as buffering or stopped, leave the icon as it is, but the
				// button is still refreshed.
				if (state.State == PlaybackStateCompat.StatePlaying)
				{
					action.Index = PlaybackControlsRow.PlayPauseAction.Pause;
					action.Icon = action.GetDrawable(PlaybackControlsRow.PlayPauseAction.Pause);
				}
				else if (state.State == PlaybackStateCompat.StatePaused)
				{
					action.Index = PlaybackControlsRow.PlayPauseAction.Play;
					action.Icon = action.GetDrawable(PlaybackControlsRow.PlayPauseAction.Play);
				}
				m_fragment.NotifyActionChanged(action);
			}
		}

		ArrayObjectAdapter m_playbackAdapter;
		ArrayObjectAdapter m_primaryActionsAdapter;
		MediaControllerCompat.Callback m_mediaControllerCallback;
		PlaybackControlsRow m_playbackControlsRow;
		PlaybackControlsRow.FastForwardAction m_fastForwardAction;
		PlaybackControlsRow.PlayPauseAction m_playPauseAction;
		PlaybackControlsRow.RewindAction m_rewindAction;
		PlaybackControlsRow.SkipNextAction m_skipNextAction;
		PlaybackControlsRowPresenter m_playbackControlsRowPresenter;
	}
}
