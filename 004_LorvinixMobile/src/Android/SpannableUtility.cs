/*
 * Makes the whole text of a TextView clickable. CreateClickableSpanSpannable builds a spannable
 * that carries the click span and an optional font size over the entire text. SetSpansClickable
 * then installs the movement method that sends taps to those spans.
 */
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Text.Util;
using Android.Widget;
using Java.Interop;

namespace Lorvinix.Mobile.Android
{
	public static class SpannableUtility
	{
		public static void SetClickableSpan(TextView view, string text, int? fontSize, ClickableSpan clickable)
		{
			view.TextFormatted = CreateClickableSpanSpannable(text, fontSize, clickable);
			SetSpansClickable(view);
		}

		public static ISpannable CreateClickableSpanSpannable(string text, int? fontSize, ClickableSpan clickable)
		{
			var sstr = new SpannableStringBuilder();
			sstr.Append(text);
			// ExclusiveExclusive keeps text inserted at either end outside the span.
			sstr.SetSpan(clickable, 0, text.Length, SpanTypes.ExclusiveExclusive);
			// AbsoluteSizeSpan with an int argument takes the size in pixels. A null fontSize
			// keeps the view's own size.
			if (fontSize != null)
				sstr.SetSpan(new AbsoluteSizeSpan(fontSize.Value), 0, text.Length, SpanTypes.ExclusiveExclusive);
			return sstr;
		}

		/// <summary>
		/// Without LinkMovementMethod, a TextView never passes touch events to its ClickableSpan.
		/// </summary>
		public static void SetSpansClickable(TextView view)
		{
			view.MovementMethod = LinkMovementMethod.Instance;
		}
	}
}
