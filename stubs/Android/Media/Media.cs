// Stand-in for Android.Media and Android.Media.Session of Mono.Android (stubs/Android): types the video code names; transport controls forward to the media session's callback; not the real library.
using System;
using Android.Runtime;

namespace Android.Media
{
	public enum MediaError
	{
		Unknown = 1,
		ServerDied = 100,
	}

	public class MediaPlayer : Java.Lang.Object
	{
		public class ErrorEventArgs : EventArgs
		{
			public ErrorEventArgs(bool handled, MediaPlayer mp, MediaError what, int extra)
			{
				Handled = handled;
				Mp = mp;
				What = what;
				Extra = extra;
			}

			public bool Handled { get; set; }

			public MediaPlayer Mp { get; }

			public MediaError What { get; }

			public int Extra { get; }
		}
	}
}

namespace Android.Media.Session
{
	[Flags]
	public enum MediaSessionFlags
	{
		HandlesMediaButtons = 1,
		HandlesTransportControls = 2,
	}

	/// <summary>The controller of a media session: its transport controls call the session's callback.</summary>
	public sealed class MediaController : Java.Lang.Object
	{
		private readonly TransportControls m_controls;

		internal MediaController(Action<string> send)
		{
			m_controls = new TransportControls(send);
		}

		public TransportControls GetTransportControls() => m_controls;

		public sealed class TransportControls : Java.Lang.Object
		{
			private readonly Action<string> m_send;

			internal TransportControls(Action<string> send)
			{
				m_send = send;
			}

			public void Play() => m_send("play");

			public void Pause() => m_send("pause");

			public void Rewind() => m_send("rewind");

			public void FastForward() => m_send("fastForward");

			public void SkipToNext() => m_send("skipToNext");
		}
	}
}
