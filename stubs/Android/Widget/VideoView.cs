// Stand-in for Android.Widget.VideoView (stubs/Android): a player without pictures; the position runs with the clock while playing; not the real library.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	/// <summary>
	/// Setting a URI "prepares" the video on the main loop (Prepared, or Error for an empty URI); Start/Pause/SeekTo move a
	/// position that advances with real time while playing; at the end Completion is raised. The length of every video is
	/// DeviceHost.VideoDurationMillis.
	/// </summary>
	public class VideoView : SurfaceView
	{
		private readonly Stopwatch m_clock = new Stopwatch();
		private Android.Net.Uri m_uri;
		private bool m_prepared;
		private int m_basePosition;
		private int m_generation;

		public VideoView(Context context)
			: base(context)
		{
		}

		public VideoView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public event EventHandler Prepared;

		public event EventHandler Completion;

		public event EventHandler<MediaPlayer.ErrorEventArgs> Error;

		public Android.Net.Uri VideoUri => m_uri;

		public virtual int Duration => m_prepared ? DeviceHost.VideoDurationMillis : -1;

		public virtual int CurrentPosition => m_prepared ? Math.Min(Duration, m_basePosition + (int)m_clock.ElapsedMilliseconds) : 0;

		public virtual bool IsPlaying => m_clock.IsRunning;

		/// <summary>
		/// In this stub, buffering reads as complete (100) as soon as the video is prepared;
		/// Android's VideoView reports how much its media player has buffered so far.
		/// </summary>
		public virtual int BufferPercentage => m_prepared ? 100 : 0;

		/// <summary>
		/// Pausing is always allowed here; Android's VideoView answers from what the media player
		/// reports about the stream.
		/// </summary>
		public virtual bool CanPause() => true;

		public virtual bool CanSeekBackward() => m_prepared;

		public virtual bool CanSeekForward() => m_prepared;

		public virtual void SetVideoURI(Android.Net.Uri uri)
		{
			StopPlayback();
			m_uri = uri;
			var generation = m_generation;
			MainLoop.Instance.Post(() =>
			{
				if (generation != m_generation)
					return;
				if (string.IsNullOrEmpty(m_uri?.ToString()))
				{
					Error?.Invoke(this, new MediaPlayer.ErrorEventArgs(true, null, MediaError.Unknown, 0));
					return;
				}
				m_prepared = true;
				Prepared?.Invoke(this, EventArgs.Empty);
			});
		}

		public virtual void SetVideoPath(string path) => SetVideoURI(Android.Net.Uri.Parse(path));

		public virtual void Start()
		{
			if (!m_prepared || IsPlaying)
				return;
			if (CurrentPosition >= Duration)
				m_basePosition = 0;
			m_clock.Restart();
			ScheduleCompletion();
		}

		public virtual void Pause()
		{
			if (!IsPlaying)
				return;
			m_basePosition = CurrentPosition;
			m_clock.Reset();
			m_generation++;
		}

		public virtual void SeekTo(int msec)
		{
			var playing = IsPlaying;
			m_basePosition = Math.Max(0, Math.Min(msec, Duration));
			if (playing)
			{
				m_clock.Restart();
				ScheduleCompletion();
			}
		}

		public virtual void StopPlayback()
		{
			m_clock.Reset();
			m_prepared = false;
			m_basePosition = 0;
			m_generation++;
		}

		private void ScheduleCompletion()
		{
			var generation = ++m_generation;
			MainLoop.Instance.Post(() =>
			{
				if (generation != m_generation || !IsPlaying)
					return;
				m_basePosition = Duration;
				m_clock.Reset();
				Completion?.Invoke(this, EventArgs.Empty);
			}, Duration - CurrentPosition);
		}

		internal override void Describe(List<string> parts)
		{
			parts.Add("video " + (m_uri?.ToString() ?? "none"));
			if (m_prepared)
				parts.Add($"{(IsPlaying ? "playing" : "paused")} {CurrentPosition / 1000}s/{Duration / 1000}s");
			base.Describe(parts);
		}
	}
}
