// Stand-in for the text widgets of Android.Widget (stubs/Android): TextView, EditText, Button and the compound buttons keep text and state; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;

namespace Android.Widget
{
	public class TextView : View
	{
		private ICharSequence m_text = new Java.Lang.String("");
		private int m_maxLines = int.MaxValue;

		public TextView(Context context)
			: base(context)
		{
		}

		public TextView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public TextView(Context context, IAttributeSet attrs, int defStyleAttr)
			: base(context, attrs, defStyleAttr)
		{
		}

		protected TextView(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		/// <summary>Raised when the text changes (set by code or typed by the host).</summary>
		public event EventHandler<TextChangedEventArgs> TextChanged;

		public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

		public event EventHandler<EditorActionEventArgs> EditorAction;

		public virtual string Text
		{
			get => m_text.ToString();
			set => TextFormatted = new Java.Lang.String(value ?? "");
		}

		public virtual ICharSequence TextFormatted
		{
			get => m_text;
			set
			{
				var before = m_text.ToString();
				m_text = value ?? new Java.Lang.String("");
				var after = m_text.ToString();
				if (before == after)
					return;
				TextChanged?.Invoke(this, new TextChangedEventArgs(after, 0, before.Length, after.Length));
				AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(m_text as IEditable ?? new SpannableStringBuilder(after)));
			}
		}

		public virtual string Hint { get; set; }

		public virtual IMovementMethod MovementMethod { get; set; }

		public virtual ITransformationMethod TransformationMethod { get; set; }

		public virtual float TextSize { get; set; } = 14f;

		public virtual Typeface Typeface { get; set; } = Typeface.Default;

		public virtual int MaxLines => m_maxLines;

		public virtual void SetMaxLines(int maxLines) => m_maxLines = maxLines;

		/// <summary>
		/// Counts the newline-separated lines, capped by SetMaxLines, whereas Android counts the
		/// laid-out lines, wrapped lines included; "a\nb" gives 2 here however narrow the view is.
		/// </summary>
		public virtual int LineCount => System.Math.Min(Text.Split('\n').Length, m_maxLines);

		public virtual float LineSpacingExtra { get; private set; }

		public virtual float LineSpacingMultiplier { get; private set; } = 1f;

		/// <summary>
		/// Uses a fixed 1.17 times the text size, then applies the spacing multiplier and extra,
		/// whereas Android takes the height from the font's metrics; with the defaults, 14 * 1.17 *
		/// 1 + 0 = 16.38, rounded to 16.
		/// </summary>
		public virtual int LineHeight => (int)System.Math.Round(TextSize * 1.17f * LineSpacingMultiplier + LineSpacingExtra);

		public virtual void SetLineSpacing(float add, float mult)
		{
			LineSpacingExtra = add;
			LineSpacingMultiplier = mult;
		}

		public virtual void SetText(int resid) => Text = Resources.GetString(resid);

		/// <summary>
		/// Ignores the color, which Android applies to the text.
		/// </summary>
		public virtual void SetTextColor(Color color)
		{
		}

		public virtual void SetTypeface(Typeface tf) => Typeface = tf;

		/// <summary>
		/// Ignores the drawables, which Android places around the text.
		/// </summary>
		public virtual void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom)
		{
		}

		/// <summary>The text as shown: through the transformation method when there is one.</summary>
		internal string ShownText => TransformationMethod?.GetTransformationFormatted(m_text, this)?.ToString() ?? Text;

		/// <summary>The host typed the Enter key in this field.</summary>
		internal bool DispatchEditorAction(KeyEvent e)
		{
			if (EditorAction == null)
				return false;
			var args = new EditorActionEventArgs(true, ImeAction.Done, e);
			EditorAction(this, args);
			return args.Handled;
		}

		/// <summary>Spans of the text that can be clicked (a LinkMovementMethod lets them take clicks).</summary>
		internal IEnumerable<Text.Style.ClickableSpan> ClickableSpans => MovementMethod != null && m_text is ISpanned spanned ? spanned.GetSpans(0, Text.Length, Class.FromType(typeof(Text.Style.ClickableSpan))).OfType<Text.Style.ClickableSpan>() : Enumerable.Empty<Text.Style.ClickableSpan>();

		internal override void Describe(List<string> parts)
		{
			var text = ShownText;
			if (text.Length != 0)
				parts.Add("\"" + text.Replace("\n", "\\n") + "\"");
			else if (!string.IsNullOrEmpty(Hint))
				parts.Add("hint \"" + Hint + "\"");
			if (ClickableSpans.Any())
				parts.Add("link");
			base.Describe(parts);
		}

		public class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
			{
				Handled = handled;
				ActionId = actionId;
				Event = e;
			}

			public bool Handled { get; set; }

			public ImeAction ActionId { get; }

			public KeyEvent Event { get; }
		}
	}

	public class EditText : TextView
	{
		public EditText(Context context)
			: base(context)
		{
			Focusable = true;
		}

		public EditText(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			Focusable = true;
		}

		protected EditText(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		internal override void Describe(List<string> parts)
		{
			parts.Add("edit");
			base.Describe(parts);
		}
	}

	public class Button : TextView
	{
		public Button(Context context)
			: base(context)
		{
			Focusable = true;
			Clickable = true;
			Background = new Android.Graphics.Drawables.ColorDrawable(Color.White); // the theme's button background
		}

		public Button(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			Focusable = true;
			Clickable = true;
			Background = new Android.Graphics.Drawables.ColorDrawable(Color.White); // the theme's button background
		}

		protected Button(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}
	}

	public abstract class CompoundButton : Button
	{
		private bool m_checked;

		protected CompoundButton(Context context)
			: base(context)
		{
		}

		protected CompoundButton(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public virtual bool Checked
		{
			get => m_checked;
			set
			{
				if (m_checked == value)
					return;
				m_checked = value;
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
			}
		}

		public virtual void Toggle() => Checked = !Checked;

		public override bool PerformClick()
		{
			Toggle();
			base.PerformClick();
			return true;
		}

		internal override void Describe(List<string> parts)
		{
			parts.Add(Checked ? "checked" : "unchecked");
			base.Describe(parts);
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked)
			{
				IsChecked = isChecked;
			}

			public bool IsChecked { get; }
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context)
			: base(context)
		{
		}

		public CheckBox(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}
	}

	public class Switch : CompoundButton
	{
		public Switch(Context context)
			: base(context)
		{
		}

		public Switch(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}
	}
}
