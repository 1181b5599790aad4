// Stand-in for the other widgets of Android.Widget (stubs/Android): layouts, images, progress and seek bars, toasts; they keep state, nothing is drawn; not the real library.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public enum Orientation
	{
		Horizontal = 0,
		Vertical = 1,
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context)
			: base(context)
		{
		}

		public FrameLayout(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context)
			: base(context)
		{
		}

		public LinearLayout(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public virtual Orientation Orientation { get; set; }
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context)
			: base(context)
		{
		}

		public RelativeLayout(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context)
			: base(context)
		{
		}

		public ScrollView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}
	}

	public class AbsoluteLayout : ViewGroup
	{
		public AbsoluteLayout(Context context)
			: base(context)
		{
		}

		public AbsoluteLayout(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context)
			: base(context)
		{
		}

		public ImageView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		protected ImageView(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public virtual Drawable Drawable { get; private set; }

		public virtual void SetImageDrawable(Drawable drawable) => Drawable = drawable;

		public virtual void SetImageBitmap(Bitmap bm) => Drawable = bm == null ? null : new BitmapDrawable(bm);

		/// <summary>
		/// Keeps only the id in a ResourceDrawable, which Describe prints, whereas Android loads
		/// the image from the resources.
		/// </summary>
		public virtual void SetImageResource(int resId) => Drawable = new ResourceDrawable(resId);

		/// <summary>
		/// Ignores the scale type, which Android uses to fit the image to the view.
		/// </summary>
		public virtual void SetScaleType(ScaleType scaleType)
		{
		}

		internal override void Describe(List<string> parts)
		{
			if (Drawable is ResourceDrawable resource)
				parts.Add(resource.ToString());
			base.Describe(parts);
		}

		public sealed class ScaleType : Java.Lang.Enum
		{
			private ScaleType(string name)
				: base(name)
			{
			}

			public static ScaleType CenterCrop { get; } = new ScaleType("CENTER_CROP");

			public static ScaleType FitCenter { get; } = new ScaleType("FIT_CENTER");
		}
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context)
			: base(context)
		{
			Focusable = true;
			Clickable = true;
		}

		public ImageButton(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			Focusable = true;
			Clickable = true;
		}
	}

	public class ProgressBar : View
	{
		private int m_progress;

		public ProgressBar(Context context)
			: base(context)
		{
		}

		public ProgressBar(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public virtual int Max { get; set; } = 100;

		public virtual int Progress
		{
			get => m_progress;
			set => SetProgress(value, false);
		}

		public virtual int SecondaryProgress { get; set; }

		/// <summary>A spinner (the default) rather than a bar; layouts with a horizontal style make a bar.</summary>
		public virtual bool Indeterminate { get; set; } = true;

		public virtual Drawable ProgressDrawable { get; set; }

		internal virtual void SetProgress(int value, bool fromUser) => m_progress = Math.Max(0, Math.Min(Max, value));

		internal override void Describe(List<string> parts)
		{
			if (Indeterminate)
				parts.Add("busy");
			else if (!(this is RatingBar))
				parts.Add($"{Progress}/{Max}");
			base.Describe(parts);
		}
	}

	public abstract class AbsSeekBar : ProgressBar
	{
		protected AbsSeekBar(Context context)
			: base(context)
		{
			Focusable = true;
			Indeterminate = false;
		}

		protected AbsSeekBar(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			Focusable = true;
			Indeterminate = false;
		}
	}

	/// <summary>A seek bar; the host moves it as a person would (start tracking, progress, stop tracking).</summary>
	public class SeekBar : AbsSeekBar
	{
		public SeekBar(Context context)
			: base(context)
		{
		}

		public SeekBar(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		public event EventHandler<StartTrackingTouchEventArgs> StartTrackingTouch;

		public event EventHandler<StopTrackingTouchEventArgs> StopTrackingTouch;

		internal override void SetProgress(int value, bool fromUser)
		{
			var old = Progress;
			base.SetProgress(value, fromUser);
			if (old != Progress)
				ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, Progress, fromUser));
		}

		internal void UserSeek(int value)
		{
			StartTrackingTouch?.Invoke(this, new StartTrackingTouchEventArgs(this));
			SetProgress(value, true);
			StopTrackingTouch?.Invoke(this, new StopTrackingTouchEventArgs(this));
		}

		public class ProgressChangedEventArgs : EventArgs
		{
			public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser)
			{
				SeekBar = seekBar;
				Progress = progress;
				FromUser = fromUser;
			}

			public SeekBar SeekBar { get; }

			public int Progress { get; }

			public bool FromUser { get; }
		}

		public class StartTrackingTouchEventArgs : EventArgs
		{
			public StartTrackingTouchEventArgs(SeekBar seekBar)
			{
				SeekBar = seekBar;
			}

			public SeekBar SeekBar { get; }
		}

		public class StopTrackingTouchEventArgs : EventArgs
		{
			public StopTrackingTouchEventArgs(SeekBar seekBar)
			{
				SeekBar = seekBar;
			}

			public SeekBar SeekBar { get; }
		}
	}

	public class RatingBar : AbsSeekBar
	{
		private float m_rating;

		public RatingBar(Context context)
			: base(context)
		{
			ProgressDrawable = NewStarLayers();
		}

		public RatingBar(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			ProgressDrawable = NewStarLayers();
		}

		/// <summary>The stars are drawn in three layers: empty, secondary and filled.</summary>
		private static Drawable NewStarLayers() => new LayerDrawable(new Drawable[] { new ColorDrawable(Color.Black), new ColorDrawable(Color.Black), new ColorDrawable(Color.White) });

		public event EventHandler<RatingBarChangeEventArgs> RatingBarChange;

		public virtual int NumStars { get; set; } = 5;

		public virtual float Rating
		{
			get => m_rating;
			set => SetRating(value, false);
		}

		internal void SetRating(float value, bool fromUser)
		{
			value = Math.Max(0, Math.Min(NumStars, value));
			if (value == m_rating)
				return;
			m_rating = value;
			RatingBarChange?.Invoke(this, new RatingBarChangeEventArgs(this, value, fromUser));
		}

		internal override void Describe(List<string> parts)
		{
			parts.Add($"rating {Rating}/{NumStars}");
			base.Describe(parts);
		}

		public class RatingBarChangeEventArgs : EventArgs
		{
			public RatingBarChangeEventArgs(RatingBar ratingBar, float rating, bool fromUser)
			{
				RatingBar = ratingBar;
				Rating = rating;
				FromUser = fromUser;
			}

			public RatingBar RatingBar { get; }

			public float Rating { get; }

			public bool FromUser { get; }
		}
	}

	public enum ToastLength
	{
		Short = 0,
		Long = 1,
	}

	/// <summary>A toast is recorded with the device (DeviceHost) so the next screen print shows it.</summary>
	public class Toast : Java.Lang.Object
	{
		private readonly string m_text;

		private Toast(string text)
		{
			m_text = text;
		}

		/// <summary>
		/// Ignores the context and the duration, whereas Android shows the toast for a short or
		/// long time.
		/// </summary>
		public static Toast MakeText(Context context, string text, [GeneratedEnum] ToastLength duration) => new Toast(text);

		public static Toast MakeText(Context context, int resId, [GeneratedEnum] ToastLength duration) => new Toast(context.Resources.GetString(resId));

		public virtual void Show() => DeviceHost.AddToast(m_text);
	}
}
