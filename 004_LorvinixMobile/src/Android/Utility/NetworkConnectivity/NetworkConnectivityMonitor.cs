using System;
using Android.Content;
using Android.Net;
using Android.OS;
using JetBrains.Annotations;
using Libronix.Utility.Logging;

namespace Lorvinix.Mobile.Android.Utility.NetworkConnectivity
{
	/// <summary>
	/// Maintains notifications about connectivity changes.
	/// </summary>
	public sealed class NetworkConnectivityMonitor
	{
		[NotNull]
		private static readonly Logger Log = LogManager.GetLogger(typeof(NetworkConnectivityMonitor).Name);

		[NotNull]
		private readonly Handler m_handler;

		[NotNull]
		private readonly Context m_context;

		private NetworkConnectivityReceiver m_networkReceiver;

		/// <summary>
		/// These are cached values. They are refreshed only on the handler thread and when
		/// monitoring starts.
		/// </summary>
		private bool m_connected;
		private bool m_wifi;

		/// <summary>
		/// Monitor connectivity state changes.
		/// </summary>
		public NetworkConnectivityMonitor([NotNull] Context context)
		{
			m_context = context;
			// Every broadcast callback is posted to the main looper, so reads and writes of the
			// cached flags happen on one thread.
			m_handler = new Handler(Looper.MainLooper);
		}

		/// <summary>
		/// Determine if network is connected
		/// </summary>
		/// <returns>True if network is connected</returns>
		public bool IsConnected()
		{
			return m_connected;
		}

		/// <summary>
		/// Determine if network is connected via wifi
		/// </summary>
		/// <returns>True if network is connected via wifi</returns>
		public bool IsConnectedToWifi()
		{
			return m_wifi;
		}

		/// <summary>
		/// Start monitoring for network connectivity changes (requires the ACCESS_NETWORK_STATE permission).
		/// </summary>
		/// <param name="listener">Listener to notify about state changes</param>
		public void StartMonitoring(IOnNetworkConnectivityChangedListener listener)
		{
			if (IsMonitoring())
				return; // already monitoring

			// The receiver is created before registering, so a broadcast that arrives right after
			// registration is handled.
			m_networkReceiver = new NetworkConnectivityReceiver(networkInfo => m_handler.Post(() =>
			{
				var isConnected = networkInfo != null && networkInfo.IsConnected;
				var oldConnected = m_connected;

				var isWifi = networkInfo != null && networkInfo.IsConnected && networkInfo.Type == ConnectivityType.Wifi;
				var oldWifi = m_wifi;

				// A callback queued before StopMonitoring runs after it, so it is dropped here
				// instead of notifying the listener.
				if (!IsMonitoring())
					return;

				// The listener only hears about real changes. Repeated broadcasts with the same
				// state are ignored.
				if (isConnected == oldConnected && isWifi == oldWifi)
					return;

				m_connected = isConnected;
				m_wifi = isWifi;

				Log.Info("Network changed: connected={0}, wifi={1}", m_connected, m_wifi);

				if (listener != null)
					listener.OnNetworkConnectivityChanged(oldConnected, isConnected, oldWifi, isWifi);
			}));

			var connectivityNetwork = NetworkConnectivityReceiver.RegisterReciever(m_context, m_networkReceiver);

			// The initial state comes from the snapshot taken just after registration. A posted
			// callback compares against it later.
			m_connected = connectivityNetwork != null && connectivityNetwork.IsConnected;
			m_wifi = connectivityNetwork != null && connectivityNetwork.IsConnected
				&& connectivityNetwork.Type == ConnectivityType.Wifi;

			Log.Info("Started monitoring, connected={0}, wifi={1}", m_connected, m_wifi);
		}

		/// <summary>
		/// Stop monitoring for network connectivity changes
		/// </summary>
		public void StopMonitoring()
		{
			if (!IsMonitoring())
				return; // already not monitoring

			NetworkConnectivityReceiver.UnregisterReceiver(m_context, m_networkReceiver);
			// Clearing the receiver is what makes IsMonitoring false and makes pending posted
			// callbacks exit.
			m_networkReceiver = null;
		}

		/// <summary>
		/// Determine if this instance is monitoring for network connectivity changes.
		/// </summary>
		private bool IsMonitoring()
		{
			return m_networkReceiver != null;
		}

		/// <summary>
		/// Interface that should be implemented to receive notifications about connectivity state changes.
		/// </summary>
		public interface IOnNetworkConnectivityChangedListener
		{
			/// <summary>
			/// Callback that notifies when the connectivity has changed.
			/// </summary>
			/// <param name="wasConnected">Was connected to a network before this change?  Non-network connections (e.g. bluetooth) don't count as connected.</param>
			/// <param name="isConnected">Is connected to a network now?  Non-network connections (e.g. bluetooth) don't count as connected.</param>
			/// <param name="wasWifi">Was connected to wifi before this change?</param>
			/// <param name="isWifi">Is connected to wifi now?</param>
			void OnNetworkConnectivityChanged(bool wasConnected, bool isConnected, bool wasWifi, bool isWifi);
		}
	}
}
