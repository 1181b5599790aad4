using System;
using System.Net.Sockets;

namespace Tests
{
	/// <summary>
	/// stubs/Services on this machine, where the Debug endpoints of the app's configuration point;
	/// started once for the test run unless it is running already.
	/// </summary>
	public static class LocalServices
	{
		public static readonly Uri BaseUri = new Uri("http://127.0.0.1:5080/");

		public static void Start()
		{
			lock (s_lock)
			{
				if (s_started)
					return;
				if (!IsListening())
					global::Services.Program.Create(new[] { "--urls", BaseUri.AbsoluteUri.TrimEnd('/') }).StartAsync().Wait();
				s_started = true;
			}
		}

		private static bool IsListening()
		{
			try
			{
				using (new TcpClient(BaseUri.Host, BaseUri.Port))
					return true;
			}
			catch (SocketException)
			{
				return false;
			}
		}

		static readonly object s_lock = new object();
		static bool s_started;
	}
}
