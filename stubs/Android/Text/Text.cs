// Stand-in for Android.Text, Android.Text.Method, Android.Text.Style and Android.Text.Util of Mono.Android (stubs/Android): text with spans kept, nothing drawn; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Java.Lang;

namespace Android.Text
{
	[Flags]
	public enum SpanTypes
	{
		InclusiveExclusive = 17,
		InclusiveInclusive = 18,
		ExclusiveExclusive = 33,
		ExclusiveInclusive = 34,
	}

	public interface ISpanned : ICharSequence
	{
		Java.Lang.Object[] GetSpans(int start, int end, Class type);

		int GetSpanStart(Java.Lang.Object tag);

		int GetSpanEnd(Java.Lang.Object tag);
	}

	public interface ISpannable : ISpanned
	{
		void SetSpan(Java.Lang.Object what, int start, int end, [GeneratedEnum] SpanTypes flags);

		void RemoveSpan(Java.Lang.Object what);
	}

	public interface IEditable : ISpannable
	{
	}

	/// <summary>The spans of a text: what, start and end.</summary>
	internal sealed class SpanList
	{
		private readonly List<(Java.Lang.Object What, int Start, int End)> m_spans = new List<(Java.Lang.Object, int, int)>();

		public void Set(Java.Lang.Object what, int start, int end)
		{
			Remove(what);
			m_spans.Add((what, start, end));
		}

		public void Remove(Java.Lang.Object what) => m_spans.RemoveAll(x => ReferenceEquals(x.What, what));

		public Java.Lang.Object[] Get(int start, int end, Class type) => m_spans.Where(x => x.Start <= end && x.End >= start && (type == null || type.Type.IsInstanceOfType(x.What))).Select(x => x.What).ToArray();

		public int StartOf(Java.Lang.Object what) => m_spans.Where(x => ReferenceEquals(x.What, what)).Select(x => x.Start).DefaultIfEmpty(-1).First();

		public int EndOf(Java.Lang.Object what) => m_spans.Where(x => ReferenceEquals(x.What, what)).Select(x => x.End).DefaultIfEmpty(-1).First();

		public IEnumerable<(Java.Lang.Object What, int Start, int End)> All => m_spans;
	}

	public class SpannableString : Java.Lang.Object, ISpannable
	{
		private readonly string m_text;
		private readonly SpanList m_spans = new SpanList();

		public SpannableString(string source)
		{
			// A null source becomes empty text, whereas Android throws NullPointerException.
			m_text = source ?? "";
		}

		internal SpanList Spans => m_spans;

		public int Length() => m_text.Length;

		public char CharAt(int index) => m_text[index];

		/// <summary>
		/// The flags are dropped and the range is not checked. Android keeps the flags and throws
		/// IndexOutOfBoundsException for a range outside the text.
		/// </summary>
		public virtual void SetSpan(Java.Lang.Object what, int start, int end, [GeneratedEnum] SpanTypes flags) => m_spans.Set(what, start, end);

		public virtual void RemoveSpan(Java.Lang.Object what) => m_spans.Remove(what);

		public Java.Lang.Object[] GetSpans(int start, int end, Class type) => m_spans.Get(start, end, type);

		public int GetSpanStart(Java.Lang.Object tag) => m_spans.StartOf(tag);

		public int GetSpanEnd(Java.Lang.Object tag) => m_spans.EndOf(tag);

		public override string ToString() => m_text;
	}

	public class SpannableStringBuilder : Java.Lang.Object, IEditable
	{
		private readonly StringBuilder m_text = new StringBuilder();
		private readonly SpanList m_spans = new SpanList();

		public SpannableStringBuilder()
		{
		}

		public SpannableStringBuilder(string text)
		{
			m_text.Append(text);
		}

		public int Length() => m_text.Length;

		public char CharAt(int index) => m_text[index];

		public SpannableStringBuilder Append(string text)
		{
			m_text.Append(text);
			return this;
		}

		/// <summary>Appends text[start, end).</summary>
		public SpannableStringBuilder Append(string text, int start, int end)
		{
			m_text.Append(text, start, end - start);
			return this;
		}

		/// <summary>Appends the text with its spans.</summary>
		public SpannableStringBuilder Append(ICharSequence text)
		{
			var offset = m_text.Length;
			m_text.Append(text?.ToString());
			// Spans are copied only from these two classes, and any other ISpanned text is
			// appended without its spans. Android copies the spans of every Spanned text.
			var spans = (text as SpannableString)?.Spans.All ?? (text as SpannableStringBuilder)?.m_spans.All;
			foreach (var span in spans?.ToList() ?? new List<(Java.Lang.Object, int, int)>())
				m_spans.Set(span.What, span.Start + offset, span.End + offset);
			return this;
		}

		public virtual void SetSpan(Java.Lang.Object what, int start, int end, [GeneratedEnum] SpanTypes flags) => m_spans.Set(what, start, end);

		public virtual void RemoveSpan(Java.Lang.Object what) => m_spans.Remove(what);

		public Java.Lang.Object[] GetSpans(int start, int end, Class type) => m_spans.Get(start, end, type);

		public int GetSpanStart(Java.Lang.Object tag) => m_spans.StartOf(tag);

		public int GetSpanEnd(Java.Lang.Object tag) => m_spans.EndOf(tag);

		public override string ToString() => m_text.ToString();
	}

	public class TextPaint : Paint
	{
		public bool UnderlineText { get; set; }
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
		{
			Text = text;
			Start = start;
			BeforeCount = before;
			AfterCount = after;
		}

		public IEnumerable<char> Text { get; }

		public int Start { get; }

		public int BeforeCount { get; }

		public int AfterCount { get; }
	}

	public class AfterTextChangedEventArgs : EventArgs
	{
		public AfterTextChangedEventArgs(IEditable editable)
		{
			Editable = editable;
		}

		public IEditable Editable { get; }
	}
}

namespace Android.Text.Method
{
	public interface IMovementMethod : IJavaObject
	{
	}

	public class BaseMovementMethod : Java.Lang.Object, IMovementMethod
	{
	}

	public class ScrollingMovementMethod : BaseMovementMethod
	{
	}

	/// <summary>Lets a text view's clickable spans take clicks.</summary>
	public class LinkMovementMethod : ScrollingMovementMethod
	{
		public static IMovementMethod Instance { get; } = new LinkMovementMethod();
	}

	public interface ITransformationMethod : IJavaObject
	{
		ICharSequence GetTransformationFormatted(ICharSequence source, View view);

		void OnFocusChanged(View view, ICharSequence sourceText, bool focused, [GeneratedEnum] FocusSearchDirection direction, Rect previouslyFocusedRect);
	}
}

namespace Android.Text.Style
{
	public abstract class CharacterStyle : Java.Lang.Object
	{
		public abstract void UpdateDrawState(TextPaint tp);
	}

	public abstract class MetricAffectingSpan : CharacterStyle
	{
	}

	public abstract class ClickableSpan : CharacterStyle
	{
		protected ClickableSpan()
		{
		}

		public abstract void OnClick(View widget);

		/// <summary>
		/// Only the underline is set, whereas Android also sets the paint's colour to its link
		/// colour.
		/// </summary>
		public override void UpdateDrawState(TextPaint ds) => ds.UnderlineText = true;
	}

	public class AbsoluteSizeSpan : MetricAffectingSpan
	{
		public AbsoluteSizeSpan(int size)
		{
			Size = size;
		}

		public int Size { get; }

		public override void UpdateDrawState(TextPaint tp) => tp.TextSize = Size;
	}
}

namespace Android.Text.Util
{
	/// <summary>Placeholder: the namespace is imported but none of its types is used.</summary>
	public class Linkify : Java.Lang.Object
	{
	}
}
