using System;
using Android.Content;
using Android.Net;
using JetBrains.Annotations;
using Libronix.Utility.Logging;

namespace Lorvinix.Mobile.Android.Utility.NetworkConnectivity
{
	/// <summary>
	/// Broadcast receiver that receives notifications about connectivity changes.
	/// </summary>
	public sealed class NetworkConnectivityReceiver : BroadcastReceiver
	{
		[NotNull]
		private static readonly Logger Log = LogManager.GetLogger(typeof(NetworkConnectivityReceiver).Name);

		[CanBeNull]
		private readonly Action<NetworkInfo> m_fnOnStateUpdated;

		/// <summary>
		/// Create a new receiver
		/// </summary>
		/// <param name="fnOnStateUpdated">Optional method that gets called when connectivity state is updated</param>
		public NetworkConnectivityReceiver([CanBeNull] Action<NetworkInfo> fnOnStateUpdated)
		{
			m_fnOnStateUpdated = fnOnStateUpdated;
		}

		/// <summary>
		/// Handle network change events
		/// </summary>
		public override void OnReceive(Context context, Intent intent)
		{
			// Other actions delivered to this receiver are ignored.
			if (intent.Action != ConnectivityManager.ConnectivityAction)
				return;

			// The active network is queried fresh instead of being read from the intent extras, so
			// the callback always sees the current default network.
			var networkInfo = NetworkConnectivityUtility.GetActiveNetworkInfo(context);
			Log.Info("registerReciever isConnected={0}, type={1}", networkInfo != null && networkInfo.IsConnected, networkInfo?.Type);

			OnStateUpdated(networkInfo);
		}

		/// <summary>
		/// Register the connectivity broadcast receiver.
		/// </summary>
		/// <returns>The network information</returns>
		public static NetworkInfo RegisterReciever([NotNull] Context context, [NotNull] NetworkConnectivityReceiver receiver)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));

			if (receiver == null)
				throw new ArgumentNullException(nameof(receiver));

			var intentFilter = new IntentFilter();
			intentFilter.AddAction(ConnectivityManager.ConnectivityAction);
			// Registration comes before the snapshot below. A change between the two steps is then
			// still delivered as a broadcast, not missed.
			context.RegisterReceiver(receiver, intentFilter);

			var networkInfo = NetworkConnectivityUtility.GetActiveNetworkInfo(context);
			Log.Info("registerReciever isConnected={0}, type={1}", networkInfo != null && networkInfo.IsConnected, networkInfo?.Type);

			return networkInfo;
		}

		/// <summary>
		/// Unregister the connectivity broadcast receiver.
		/// </summary>
		public static void UnregisterReceiver([NotNull] Context context, [NotNull] NetworkConnectivityReceiver receiver)
		{
			context.UnregisterReceiver(receiver);
		}

		/// <summary>
		/// Invoke the optional state updated delegate
		/// </summary>
		private void OnStateUpdated([CanBeNull] NetworkInfo networkInfo)
		{
			// If no delegate was supplied, a broadcast only produces the log line.
			m_fnOnStateUpdated?.Invoke(networkInfo);
		}
	}
}
