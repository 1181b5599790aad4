/*
 * Single parameterless callback raised to request a refresh.
 */
namespace Lorvinix.Mobile.Android.Views
{
  public interface IOnRefreshListener
  {
    void OnRefresh();
  }
}
