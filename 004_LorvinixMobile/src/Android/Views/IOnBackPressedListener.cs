/*
 * Lets a view handle a back press, reporting the outcome as a bool.
 */
namespace Lorvinix.Mobile.Android.Views
{
  public interface IOnBackPressedListener
  {
    bool OnBackPressed();
  }
}
