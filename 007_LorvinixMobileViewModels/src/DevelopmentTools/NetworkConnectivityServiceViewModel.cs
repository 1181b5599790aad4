/*
 * Label tool showing the current connectivity type as text. A weak subscription to the service's
 * ConnectivityType changes re-raises Value's change notification.
 */
namespace Lorvinix.Mobile.ViewModels.DevelopmentTools
{
	using MvvmCross.WeakSubscription;

	public class NetworkConnectivityServiceViewModel : LabelDevelopmentToolViewModel
	{
		private readonly INetworkConnectivityService m_connectivityService;
		/// <summary>
		/// Kept in a field so the weak subscription lives as long as this view model; an
		/// unreferenced subscription could be collected and stop delivering events.
		/// </summary>
		private readonly MvvmCross.WeakSubscription.MvxNotifyPropertyChangedEventSubscription m_subscription;

		public NetworkConnectivityServiceViewModel(INetworkConnectivityService connectivityService) : base("Connectivity")
		{
			m_connectivityService = connectivityService;
			m_subscription =
				m_connectivityService.WeakSubscribe(
					() => m_connectivityService.ConnectivityType,
					OnConnectivityTypeChanged);
		}

		public override string Value
		{
			get { return m_connectivityService.ConnectivityType.ToString(); }
		}

		private void OnConnectivityTypeChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			// Value reads the service on every get, so raising the notification is all a refresh
			// needs.
			RaisePropertyChanged(() => Value);
		}
	}
}
