// Stand-in for Android.Content.Res of Mono.Android (stubs/Android): Resources read the project's embedded values files; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Java.Lang;

namespace Android.Content.Res
{
	public enum Orientation
	{
		Undefined = 0,
		Portrait = 1,
		Landscape = 2,
	}

	[Flags]
	public enum UiMode
	{
		TypeUndefined = 0,
		TypeNormal = 1,
		TypeDesk = 2,
		TypeCar = 3,
		TypeTelevision = 4,
		TypeMask = 15,
	}

	public class Configuration : Java.Lang.Object
	{
		public Orientation Orientation { get; set; } = Orientation.Landscape;

		public UiMode UiMode { get; set; } = UiMode.TypeNormal;
	}

	/// <summary>The app's resources: values looked up by id through the Resource classes (see ResourceIndex).</summary>
	public class Resources : Java.Lang.Object
	{
		internal Resources()
		{
		}

		public virtual DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

		public virtual Configuration Configuration { get; } = new Configuration();

		private object Get(string kind, int id)
		{
			var name = ResourceIndex.GetName(kind, id);
			var value = name == null ? null : ResourceIndex.GetValue(kind, name);
			if (value == null)
				throw new NotFoundException($"Resource ID #0x{id:x} ({kind}/{name})");
			return value;
		}

		public virtual string GetString(int id) => (string)Get("string", id);

		public virtual string GetString(int id, params Java.Lang.Object[] formatArgs) => JavaFormat(GetString(id), formatArgs);

		public virtual string GetText(int id) => GetString(id);

		public virtual ICharSequence GetTextFormatted(int id) => new Java.Lang.String(GetString(id));

		public virtual string[] GetStringArray(int id) => ((IEnumerable<string>)Get("array", id)).ToArray();

		public virtual int[] GetIntArray(int id) => ((IEnumerable<string>)Get("array", id)).Select(x => int.Parse(ResourceIndex.Resolve(x))).ToArray();

		public virtual Color GetColor(int id) => new Color(ResourceIndex.ParseColor((string)Get("color", id)));

		public virtual int GetColor(int id, Theme theme) => ResourceIndex.ParseColor((string)Get("color", id));

		public virtual float GetDimension(int id) => ResourceIndex.ParseDimension((string)Get("dimen", id));

		/// <summary>
		/// Android also raises a nonzero size below one pixel to one pixel. This stub only rounds,
		/// so 0.3 gives 0.
		/// </summary>
		public virtual int GetDimensionPixelSize(int id) => (int)System.Math.Round(GetDimension(id));

		public virtual int GetDimensionPixelOffset(int id) => (int)GetDimension(id);

		public virtual int GetInteger(int id) => int.Parse((string)Get("integer", id));

		public virtual bool GetBoolean(int id) => bool.Parse((string)Get("bool", id));

		public virtual Drawable GetDrawable(int id) => new ResourceDrawable(id);

		/// <summary>Java's format ("%s", "%1$s", "%d", "%%") filled with the arguments' text.</summary>
		internal static string JavaFormat(string format, object[] args)
		{
			var next = 0;
			// Only s, d, f and %% are handled, and each argument is written with ToString, so %f
			// does not give Java's six decimals. A missing argument leaves the specifier in the
			// text, where Java throws.
			return System.Text.RegularExpressions.Regex.Replace(format, @"%(?:(\d+)\$)?([sdf%])", match =>
			{
				if (match.Groups[2].Value == "%")
					return "%";
				var index = match.Groups[1].Success ? int.Parse(match.Groups[1].Value) - 1 : next++;
				return index < args.Length ? args[index]?.ToString() : match.Value;
			});
		}

		public sealed class Theme : Java.Lang.Object
		{
		}

		public class NotFoundException : RuntimeException
		{
			public NotFoundException(string message)
				: base(message)
			{
			}
		}
	}
}
