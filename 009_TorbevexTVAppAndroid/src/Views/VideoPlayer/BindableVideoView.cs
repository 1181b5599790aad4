/*
 * Extends VideoView so that its source can be set as a URL string and changes in playback can be
 * observed. Setting VideoUrl raises Preparing before the parsed URI is passed to the base view.
 * Start, Pause and StopPlayback each call the base method first and then raise their own event, so
 * handlers run after the player's state has changed.
 */
using System;
using Android.Content;
using Android.Net;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Libronix.Utility;

namespace Torbevex.TVApp.Android.Views.VideoPlayer
{
	/// <summary>
	/// A video view whose URL can be set through binding and which raises events
	/// when it prepares, starts, pauses or stops playback.
	/// </summary>
	public class BindableVideoView : VideoView
	{
		public BindableVideoView(Context context)
			: this(context, null)
		{
		}

		public BindableVideoView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{ }

		public string VideoUrl
		{
			get { return m_url; }
			set
			{
				m_url = value;

				// Preparing is raised on every set, including a null value or the same URL again.
				Libronix.Utility.EventHandlerUtility.Raise(Preparing, this);

				// A null URL is passed on as a null URI rather than parsed.
				var url = (m_url == null) ? null : global::Android.Net.Uri.Parse(m_url);
				SetVideoURI(url);
			}
		}

		public event EventHandler Preparing;

		public override void Start()
		{
			base.Start();
			Libronix.Utility.EventHandlerUtility.Raise(PlaybackStarted, this);
		}

		public event EventHandler PlaybackStopped;

		public override void StopPlayback()
		{
			base.StopPlayback();
			Libronix.Utility.EventHandlerUtility.Raise(PlaybackStopped, this);
		}

		public event EventHandler PlaybackStarted;

		public event EventHandler PlaybackPaused;

		public override void Pause()
		{
			base.Pause();
			Libronix.Utility.EventHandlerUtility.Raise(PlaybackPaused, this);
		}

		private string m_url;
	}
}
