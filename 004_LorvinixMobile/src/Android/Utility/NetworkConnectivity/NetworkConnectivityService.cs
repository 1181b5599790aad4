/*
 * Exposes the device's connectivity as a bindable property. ConnectivityType is read live from the
 * ConnectivityManager on every get. A NetworkConnectivityMonitor started in the constructor raises
 * PropertyChanged for that property whenever the connected or Wi-Fi state changes, so bound
 * consumers re-read it.
 */
using System.Linq.Expressions;
using Android.App;
using Android.Net;
using Android.Runtime;
using JetBrains.Annotations;
using Libronix.Utility;
using Libronix.Utility.Logging;

namespace Lorvinix.Mobile.Android.Utility.NetworkConnectivity
{
	/// <summary>
	/// Android consumes networking connectivity monitoring APIs
	/// </summary>
	[Preserve(AllMembers = true)]
	public sealed class NetworkConnectivityService : NotifyPropertyChangedBase, INetworkConnectivityService
	{
		[NotNull]
		private static readonly Logger Log = LogManager.GetLogger(typeof(NetworkConnectivityService).Name);

		[NotNull]
		private readonly ConnectivityManager m_connectivityManager;

		/// <summary>
		/// <see cref="ConnectivityType"/> property name
		/// </summary>
		[NotNull]
		public static readonly string ConnectivityTypeProperty = ExpressionUtility.GetPropertyName<NetworkConnectivityService, NetworkConnectivityType>(x => x.ConnectivityType);

		/// <summary>
		/// Constructor
		/// </summary>
		public NetworkConnectivityService()
		{
			// Fetched once and reused by every ConnectivityType read.
			m_connectivityManager = (ConnectivityManager)Application.Context.GetSystemService(Application.ConnectivityService);

			var connectivity = new NetworkConnectivityMonitor(Application.Context);
			// Monitoring starts during construction, so change notifications are wired before any
			// consumer reads the property.
			connectivity.StartMonitoring(new OnNetworkConnectivityChangedListener { Service = this });
		}

		/// <summary>
		/// The currently active type of connectivity
		/// </summary>
		[NotNull]
		public NetworkConnectivityType ConnectivityType
		{
			get
			{
				var networkInfo = m_connectivityManager.ActiveNetworkInfo;

				// A network that exists but is not connected, for example while still connecting,
				// counts as None.
				if (networkInfo == null || !networkInfo.IsConnected)
					return NetworkConnectivityType.None;

				// Any connected type other than Wi-Fi, such as mobile data or ethernet, is
				// reported as Mobile.
				return networkInfo.Type == global::Android.Net.ConnectivityType.Wifi ? NetworkConnectivityType.Wifi : NetworkConnectivityType.Mobile;
			}
		}

		private class OnNetworkConnectivityChangedListener : NetworkConnectivityMonitor.IOnNetworkConnectivityChangedListener
		{
			public NetworkConnectivityService Service;

			public void OnNetworkConnectivityChanged(bool wasConnected, bool isConnected, bool wasWifi, bool isWifi)
			{
				Log.Debug("Connectivity changed to {0} {1} {2} {3}", wasConnected, isConnected, wasWifi, isWifi);
				// Only the property name is raised. Listeners re-query the manager, so the value
				// they read comes from the manager, not from the flags passed here.
				Service.RaisePropertyChanged(NetworkConnectivityService.ConnectivityTypeProperty);
			}
		}
	}
}
