using Android.Content;
using Android.Net;
using JetBrains.Annotations;

namespace Lorvinix.Mobile.Android.Utility.NetworkConnectivity
{
	/// <summary>
	/// Static helpers around the system ConnectivityManager.
	/// </summary>
	public sealed class NetworkConnectivityUtility
	{
		/// <summary>
		/// Check if we're currently connected to a network
		/// </summary>
		/// <param name="context">Context to resolve the network</param>
		/// <returns>True if connected</returns>
		public static bool IsConnected([NotNull] Context context)
		{
			var networkInfo = GetActiveNetworkInfo(context);
			// This compares against State.Connected, which gives the same answer as IsConnected
			// for the usual states.
			return networkInfo != null && networkInfo.GetState() == NetworkInfo.State.Connected;
		}

		/// <summary>
		/// Get the active network info on Android context
		/// </summary>
		/// <param name="context">Context to resolve the connectivity system service</param>
		/// <returns>Network info of the active (default) network</returns>
		[CanBeNull]
		public static NetworkInfo GetActiveNetworkInfo([NotNull] Context context)
		{
			var connectivityManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
			return connectivityManager.ActiveNetworkInfo;
		}
	}
}
