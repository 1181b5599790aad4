/*
 * Lets fragments ask their host to set a title and push, pop or find fragments by key.
 */
using Android.Support.V4.App;

namespace Lorvinix.Mobile.Android.Views
{
  public interface IFragmentFlipperHost
  {
    void SetTitle(string title);

    void PushFragment(string key, Fragment fragment);

    void PopFragment();

    Fragment GetFragment(string key);
  }
}
