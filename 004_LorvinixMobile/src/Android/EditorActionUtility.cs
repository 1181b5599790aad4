using System;
using Android.Views;
using Android.Views.InputMethods;

namespace Lorvinix.Mobile.Android
{
  public static class EditorActionUtility
  {
    /// <summary>
    /// Returns true when the action is consumed. For Done, keyEvent is never read, so it may be
    /// null.
    /// </summary>
    public static bool HandleEnterKey(ImeAction action, KeyEvent keyEvent, Action fn)
    {
      bool emailActionCheck = action == ImeAction.Done;
      bool multiLineEnterKeyCheck = action == ImeAction.ImeNull && !keyEvent.IsCanceled && keyEvent.KeyCode == Keycode.Enter;
      if (emailActionCheck || multiLineEnterKeyCheck)
      {
        // A multi-line Enter arrives as both a down and an up event. Both are reported handled,
        // but fn runs only on up.
        if (!multiLineEnterKeyCheck || keyEvent.Action == KeyEventActions.Up)
        {
          fn();
        }
        return true;
      }
      return false;
    }
  }
}
