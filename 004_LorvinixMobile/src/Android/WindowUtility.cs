/*
 * Hides the on-screen keyboard for a window, using the input method service from the given
 * context.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace Lorvinix.Mobile.Android
{
  public static class WindowUtility
  {
    public static void HideSoftKeyboard(Context context, Window window)
    {
      var inputMethodManager = (InputMethodManager)context.GetSystemService(Context.InputMethodService);
      // The decor view's token identifies the window whatever view currently has focus.
      inputMethodManager.HideSoftInputFromWindow(window.DecorView.WindowToken, HideSoftInputFlags.None);
    }
  }
}
