/*
 * Builds indeterminate Android progress dialogs for "working" states. By default the dialog cannot
 * be cancelled. The one-argument overload is the same as passing false for cancellable.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Libronix.Utility.IfNotNull;

namespace Lorvinix.Mobile.Android
{
  public static class DialogUtility
  {
    public static ProgressDialog CreateWorkingDialog(Context context)
    {
      return CreateWorkingDialog(context, false);
    }

    public static ProgressDialog CreateWorkingDialog(Context context, bool cancellable)
    {
      var dialog = new ProgressDialog(context);
      SetIndeterminate(dialog);
      if (!cancellable)
      {
        SetUncancellable(dialog);
      }
      return dialog;
    }

    private static void SetIndeterminate(ProgressDialog dialog)
    {
      dialog.Indeterminate = true;
    }

    /// <summary>
    /// Makes the dialog impossible to dismiss by the user. SetCancelable(false) blocks Back and
    /// outside touches, and the key handler consumes Search key events while passing all other keys
    /// on unhandled.
    /// </summary>
    private static void SetUncancellable(Dialog dialog)
    {
      dialog.SetCancelable(false);
      dialog.KeyPress += (sender, args) =>
      {
        if (args.KeyCode == Keycode.Search)
        {
          args.Handled = true;
          return;
        }
        args.Handled = false;
      };
    }
  }
}
