// Stand-in for Android.Net of Mono.Android (stubs/Android): URIs, and the network state the host switches on and off; not the real library.
using System;
using Android.Runtime;

namespace Android.Net
{
	public abstract class Uri : Java.Lang.Object
	{
		public static Uri Parse(string uriString) => new StringUri(uriString);

		public abstract string Scheme { get; }

		public abstract string Host { get; }

		public abstract string Path { get; }

		private sealed class StringUri : Uri
		{
			private readonly string m_text;
			private readonly System.Uri m_uri;

			public StringUri(string text)
			{
				m_text = text;
				// Only absolute text parses here; for relative text, Scheme, Host and Path are
				// null, though Android's Uri still gives its path.
				System.Uri.TryCreate(text, UriKind.Absolute, out m_uri);
			}

			public override string Scheme => m_uri?.Scheme;

			public override string Host => m_uri?.Host;

			/// <summary>
			/// AbsolutePath keeps percent escapes, whereas Android's getPath decodes them.
			/// </summary>
			public override string Path => m_uri?.AbsolutePath;

			public override string ToString() => m_text;

			public override bool Equals(object obj) => obj is StringUri other && other.m_text == m_text;

			public override int GetHashCode() => m_text?.GetHashCode() ?? 0;
		}
	}

	public enum ConnectivityType
	{
		Mobile = 0,
		Wifi = 1,
		Ethernet = 9,
	}

	/// <summary>The state of the active network, as the host set it (DeviceHost.SetNetwork).</summary>
	public class ConnectivityManager : Java.Lang.Object
	{
		public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";

		internal ConnectivityManager()
		{
		}

		public virtual NetworkInfo ActiveNetworkInfo => DeviceHost.NetworkConnected ? new NetworkInfo(DeviceHost.NetworkType) : null;
	}

	public class NetworkInfo : Java.Lang.Object
	{
		internal NetworkInfo(ConnectivityType type)
		{
			Type = type;
		}

		public virtual ConnectivityType Type { get; }

		public virtual bool IsConnected => true;

		public virtual State GetState() => State.Connected;

		public sealed class State : Java.Lang.Enum
		{
			private State(string name)
				: base(name)
			{
			}

			public static State Connected { get; } = new State("CONNECTED");

			public static State Disconnected { get; } = new State("DISCONNECTED");
		}
	}
}
