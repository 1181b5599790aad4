/*
 * Treats Done or an uncancelled Enter key as a submit and runs fn for it.
 */
using System;
using Android.Views;
using Android.Views.InputMethods;

namespace Lorvinix.Mobile.Android
{
  public static class EditorActionUtility
  {
    public static bool HandleEnterKey(ImeAction action, KeyEvent keyEvent, Action fn)
    {
      bool doneActionCheck = action == ImeAction.Done;
      bool multiLineEnterKeyCheck = action == ImeAction.ImeNull && !keyEvent.IsCanceled && keyEvent.KeyCode == Keycode.Enter;
      if (doneActionCheck || multiLineEnterKeyCheck)
      {
        // Enter runs fn only on key up, but key down also returns true, so both events of the pair
        // are consumed.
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
