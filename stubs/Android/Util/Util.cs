// Stand-in for Android.Util of Mono.Android (stubs/Android): Log writes to the console; display metrics of a plain mdpi screen; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Android.Util
{
	public class AndroidException : Java.Lang.Exception
	{
		public AndroidException()
		{
		}

		public AndroidException(string message)
			: base(message)
		{
		}
	}

	public interface IAttributeSet : IJavaObject
	{
		int AttributeCount { get; }

		string GetAttributeName(int index);

		string GetAttributeValue(int index);

		string GetAttributeValue(string namespaceUri, string name);
	}

	/// <summary>The attributes of one element of a layout file, keyed as written ("android:text", "local:MvxBind").</summary>
	internal sealed class LayoutAttributeSet : Java.Lang.Object, IAttributeSet
	{
		public LayoutAttributeSet(IDictionary<string, string> attributes)
		{
			Attributes = attributes;
		}

		public IDictionary<string, string> Attributes { get; }

		public int AttributeCount => Attributes.Count;

		public string GetAttributeName(int index) => Attributes.Keys.ElementAt(index);

		public string GetAttributeValue(int index) => Attributes.Values.ElementAt(index);

		/// <summary>
		/// namespaceUri is ignored and any prefix matches, whereas Android matches the attribute's
		/// namespace.
		/// </summary>
		public string GetAttributeValue(string namespaceUri, string name) => Attributes.FirstOrDefault(x => x.Key == name || x.Key.EndsWith(":" + name, StringComparison.Ordinal)).Value;
	}

	/// <summary>A 1280x720 screen at 160 dpi (one dp is one pixel).</summary>
	public class DisplayMetrics : Java.Lang.Object
	{
		/// <summary>
		/// A new instance holds these values at once, whereas in Android a new DisplayMetrics holds
		/// zeros until it is filled.
		/// </summary>
		public float Density = 1f;
		public int DensityDpi = 160;
		public float ScaledDensity = 1f;
		public int WidthPixels = 1280;
		public int HeightPixels = 720;
	}

	public enum ComplexUnitType
	{
		Px = 0,
		Dip = 1,
		Sp = 2,
		Pt = 3,
		In = 4,
		Mm = 5,
	}

	public class TypedValue : Java.Lang.Object
	{
		public static float ApplyDimension([GeneratedEnum] ComplexUnitType unit, float value, DisplayMetrics metrics)
		{
			switch (unit)
			{
				case ComplexUnitType.Dip:
					return value * metrics.Density;
				case ComplexUnitType.Sp:
					return value * metrics.ScaledDensity;
				case ComplexUnitType.Pt:
					return value * metrics.DensityDpi / 72f;
				case ComplexUnitType.In:
					return value * metrics.DensityDpi;
				case ComplexUnitType.Mm:
					return value * metrics.DensityDpi / 25.4f;
				default:
					return value;
			}
		}
	}

	/// <summary>The device log, written to standard error as "LEVEL/tag: message".</summary>
	public sealed class Log : Java.Lang.Object
	{
		private static int Write(string level, string tag, string msg)
		{
			Console.Error.WriteLine($"{level}/{tag}: {msg}");
			// Every level returns 0, whereas Android returns the number of bytes written.
			return 0;
		}

		public static int Verbose(string tag, string msg) => Write("V", tag, msg);

		public static int Debug(string tag, string msg) => Write("D", tag, msg);

		public static int Info(string tag, string msg) => Write("I", tag, msg);

		public static int Warn(string tag, string msg) => Write("W", tag, msg);

		public static int Error(string tag, string msg) => Write("E", tag, msg);

		public static int Wtf(string tag, string msg) => Write("F", tag, msg);

		public static int Wtf(string tag, string format, params object[] args) => Write("F", tag, string.Format(format, args));
	}
}
