/*
 * Text transformation that shows a view's text in upper case using the current UI culture. It
 * takes no action on focus changes.
 */
using System;
using Android.Text.Method;
using Android.Views;
using Libronix.Utility.Logging;
using Libronix.Utility.IfNotNull;
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using Android.Graphics;
using Android.Views.InputMethods;
using Android.OS;
using Android.Widget;
using Libronix.Utility;
using System.Globalization;

namespace Lorvinix.Mobile.Android.Views
{
  public class OurAllCapsTransformationMethod : Java.Lang.Object, ITransformationMethod, IJavaObject, IDisposable, IJavaPeerable
  {
    public Java.Lang.ICharSequence GetTransformationFormatted(Java.Lang.ICharSequence source, View view)
    {
      // Only the source's ToString() text is used, so any styling spans in it are not carried into
      // the returned plain Java string.
      return source.IfNotNull(x => new Java.Lang.String(source.ToString().ToUpper(CultureInfo.CurrentUICulture)));
    }

    public void OnFocusChanged(View view, Java.Lang.ICharSequence sourceText, bool focused, [GeneratedEnum] FocusSearchDirection direction, Rect previouslyFocusedRect)
    {
    }
  }
}
