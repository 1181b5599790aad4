// Stand-in for Android.Graphics and Android.Graphics.Drawables of Mono.Android (stubs/Android): colours and sizes kept, no pixels; not the real library.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Graphics
{
	public struct Color
	{
		private readonly int m_argb;

		public Color(int argb)
		{
			m_argb = argb;
		}

		public Color(byte r, byte g, byte b, byte a = 255)
		{
			m_argb = (a << 24) | (r << 16) | (g << 8) | b;
		}

		public byte A => (byte)(m_argb >> 24);

		public byte R => (byte)(m_argb >> 16);

		public byte G => (byte)(m_argb >> 8);

		public byte B => (byte)m_argb;

		public int ToArgb() => m_argb;

		public static Color Black => new Color(unchecked((int)0xff000000));

		public static Color White => new Color(unchecked((int)0xffffffff));

		public static Color Transparent => new Color(0);

		public static implicit operator int(Color c) => c.m_argb;

		public override string ToString() => "#" + ((uint)m_argb).ToString("x8");
	}

	/// <summary>A bitmap's size only.</summary>
	public sealed class Bitmap : Java.Lang.Object
	{
		internal Bitmap(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; }

		public int Height { get; }

		public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);

		/// <summary>
		/// Always returns a new bitmap of the requested size, even when the size matches src; the
		/// real method returns src in that case.
		/// </summary>
		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(dstWidth, dstHeight);

		public sealed class Config : Java.Lang.Enum
		{
			private Config(string name)
				: base(name)
			{
			}

			public static Config Argb8888 { get; } = new Config("ARGB_8888");

			public static Config Rgb565 { get; } = new Config("RGB_565");
		}
	}

	public class ColorFilter : Java.Lang.Object
	{
	}

	public class PorterDuff : Java.Lang.Object
	{
		public sealed class Mode : Java.Lang.Enum
		{
			private Mode(string name)
				: base(name)
			{
			}

			public static Mode Multiply { get; } = new Mode("MULTIPLY");

			public static Mode SrcAtop { get; } = new Mode("SRC_ATOP");

			public static Mode SrcIn { get; } = new Mode("SRC_IN");
		}
	}

	public class PorterDuffColorFilter : ColorFilter
	{
		public PorterDuffColorFilter(Color color, PorterDuff.Mode mode)
		{
			Color = color;
			Mode = mode;
		}

		public Color Color { get; }

		public PorterDuff.Mode Mode { get; }
	}

	[Flags]
	public enum PaintFlags
	{
		AntiAlias = 1,
	}

	public class Typeface : Java.Lang.Object
	{
		public static Typeface Default { get; } = new Typeface();
	}

	/// <summary>Text measures of a plain font: ascent and descent in proportion to the text size.</summary>
	public class Paint : Java.Lang.Object
	{
		public Paint()
		{
		}

		public Paint([GeneratedEnum] PaintFlags flags)
		{
		}

		public virtual float TextSize { get; set; } = 12f;

		/// <summary>
		/// The typeface is returned but not kept, so it has no effect on the metrics below.
		/// </summary>
		public virtual Typeface SetTypeface(Typeface typeface) => typeface;

		/// <summary>
		/// Fixed ratios stand in for the real font's metrics. For TextSize 12, Ascent is -11 (11.16
		/// rounded), Descent 3 (2.88), Top -13 (12.72) and Bottom 3 (3.24). Leading stays 0.
		/// </summary>
		public virtual FontMetricsInt GetFontMetricsInt() => new FontMetricsInt { Ascent = -(int)Math.Round(TextSize * 0.93), Descent = (int)Math.Round(TextSize * 0.24), Top = -(int)Math.Round(TextSize * 1.06), Bottom = (int)Math.Round(TextSize * 0.27) };

		public class FontMetricsInt : Java.Lang.Object
		{
			public int Ascent;
			public int Descent;
			public int Top;
			public int Bottom;
			public int Leading;
		}
	}

	public sealed class Rect : Java.Lang.Object
	{
		public int Left;
		public int Top;
		public int Right;
		public int Bottom;

		public Rect()
		{
		}

		public Rect(int left, int top, int right, int bottom)
		{
			Set(left, top, right, bottom);
		}

		public void Set(int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}
	}
}

namespace Android.Graphics.Drawables
{
	/// <summary>A drawable as a plain object: its state and colour filter are kept.</summary>
	public abstract class Drawable : Java.Lang.Object
	{
		private int[] m_state = new int[0];

		public ColorFilter ColorFilter { get; private set; }

		public virtual bool IsStateful => false;

		public virtual Drawable Mutate() => this;

		public virtual bool SetState(int[] stateSet)
		{
			m_state = stateSet;
			return OnStateChange(stateSet);
		}

		public virtual int[] GetState() => m_state;

		protected virtual bool OnStateChange(int[] state) => false;

		public virtual void SetColorFilter(ColorFilter colorFilter) => ColorFilter = colorFilter;

		public virtual void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(color, mode);

		public virtual void ClearColorFilter() => ColorFilter = null;
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable(Color color)
		{
			Color = color;
		}

		public Color Color { get; }

		public override string ToString() => "color " + Color;
	}

	public class BitmapDrawable : Drawable
	{
		public BitmapDrawable(Bitmap bitmap)
		{
			Bitmap = bitmap;
		}

		public Bitmap Bitmap { get; }
	}

	/// <summary>A drawable resource, known by its name in Resource.Drawable.</summary>
	internal sealed class ResourceDrawable : Drawable
	{
		public ResourceDrawable(int id)
		{
			Id = id;
		}

		public int Id { get; }

		public override string ToString() => "@drawable/" + (Content.Res.ResourceIndex.GetName("drawable", Id) ?? Content.Res.ResourceIndex.GetName("mipmap", Id) ?? Id.ToString("x"));
	}

	public class LayerDrawable : Drawable
	{
		private readonly Drawable[] m_layers;

		public LayerDrawable(Drawable[] layers)
		{
			m_layers = layers;
		}

		public virtual int NumberOfLayers => m_layers.Length;

		public virtual Drawable GetDrawable(int index) => m_layers[index];
	}
}
