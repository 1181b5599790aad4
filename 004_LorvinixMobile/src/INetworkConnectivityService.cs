/*
 * Reports the current connection type as none, Wi-Fi or mobile, with property-change notifications
 * so callers can watch it.
 */
using System.ComponentModel;

namespace Lorvinix.Mobile
{
  public enum NetworkConnectivityType
  {
    None,
    Wifi,
    Mobile
  }

  public interface INetworkConnectivityService : INotifyPropertyChanged
  {
    NetworkConnectivityType ConnectivityType { get; }
  }
}
