// Stand-in for Android.Views.View and ViewGroup of Mono.Android (stubs/Android): views keep their state and handlers; nothing is drawn; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8,
	}

	/// <summary>A view: keeps id, visibility, enabled/focus state, tag, layout attributes and its handlers.</summary>
	public class View : Java.Lang.Object
	{
		private readonly Context m_context;
		private IOnClickListener m_clickListener;
		private EventHandler m_click;
		private ViewTreeObserver m_viewTreeObserver;
		private bool m_enabled = true;
		private bool m_focusable;

		public View(Context context)
		{
			m_context = context;
		}

		public View(Context context, IAttributeSet attrs)
			: this(context)
		{
			if (attrs is LayoutAttributeSet set)
				LayoutAttributes = set.Attributes;
		}

		public View(Context context, IAttributeSet attrs, int defStyleAttr)
			: this(context, attrs)
		{
		}

		protected View(IntPtr javaReference, JniHandleOwnership transfer)
		{
		}

		public virtual Context Context => m_context;

		public virtual Resources Resources => (m_context ?? Android.App.Application.Context).Resources;

		/// <summary>The attributes this view had in its layout file ("android:id", "local:MvxBind", ...); empty if made in code.</summary>
		public IDictionary<string, string> LayoutAttributes { get; internal set; } = new Dictionary<string, string>();

		/// <summary>A layout attribute by its name without prefix (e.g. "MvxBind"), or null.</summary>
		public string GetLayoutAttribute(string localName) => LayoutAttributes.FirstOrDefault(x => x.Key == localName || x.Key.EndsWith(":" + localName, StringComparison.Ordinal)).Value;

		public virtual int Id { get; set; } = -1;

		public virtual ViewStates Visibility { get; set; }

		public virtual bool Enabled
		{
			get => m_enabled;
			set => m_enabled = value;
		}

		public virtual bool Focusable
		{
			get => m_focusable;
			set => m_focusable = value;
		}

		public virtual bool FocusableInTouchMode { get; set; }

		public virtual bool Clickable { get; set; }

		public virtual bool LongClickable { get; set; }

		public virtual bool Selected { get; set; }

		public virtual bool Activated { get; set; }

		public virtual bool KeepScreenOn { get; set; }

		public virtual Java.Lang.Object Tag { get; set; }

		public virtual float Alpha { get; set; } = 1f;

		public virtual Drawable Background { get; set; }

		public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }

		public ViewGroup Parent { get; internal set; }

		public virtual View RootView
		{
			get
			{
				var view = this;
				while (view.Parent != null)
					view = view.Parent;
				return view;
			}
		}

		/// <summary>
		/// Nothing measures or lays out views here, so Width and Height stay 0 unless code inside
		/// this library sets them; Android sets them in its layout pass.
		/// </summary>
		public int Width { get; internal set; }

		public int Height { get; internal set; }

		public int Top { get; set; }

		public int Left { get; set; }

		public int MinimumWidth { get; private set; }

		public int MinimumHeight { get; private set; }

		public bool IsFocused => DeviceHost.FocusedView == this;

		public virtual bool HasFocus => IsFocused;

		public bool IsShown
		{
			get
			{
				// The walk returns true once it passes the top of the tree; Android returns false
				// for a view whose tree is not attached to a window, which this stub never checks.
				for (var view = this; view != null; view = view.Parent)
				{
					if (view.Visibility != ViewStates.Visible)
						return false;
				}
				return true;
			}
		}

		public virtual IBinder WindowToken => RootView.m_windowToken;

		internal IBinder m_windowToken;

		public virtual ViewTreeObserver ViewTreeObserver => m_viewTreeObserver ?? (m_viewTreeObserver = new ViewTreeObserver(this));

		/// <summary>Click handlers replace an earlier listener, as with the real event.</summary>
		public event EventHandler Click
		{
			add
			{
				m_clickListener = null;
				m_click += value;
				Clickable = true;
			}
			remove => m_click -= value;
		}

		public event EventHandler<LongClickEventArgs> LongClick;

		public event EventHandler<KeyEventArgs> KeyPress;

		public event EventHandler<TouchEventArgs> Touch;

		public event EventHandler<FocusChangeEventArgs> FocusChange;

		public virtual void SetOnClickListener(IOnClickListener l)
		{
			m_click = null;
			m_clickListener = l;
			Clickable = l != null;
		}

		/// <summary>True when something listens for clicks on this view.</summary>
		internal bool HasClickHandler => m_clickListener != null || m_click != null;

		public virtual bool PerformClick()
		{
			if (m_clickListener != null)
				m_clickListener.OnClick(this);
			else
				m_click?.Invoke(this, EventArgs.Empty);
			return HasClickHandler;
		}

		public virtual bool PerformLongClick()
		{
			var args = new LongClickEventArgs(true);
			LongClick?.Invoke(this, args);
			return LongClick != null && args.Handled;
		}

		/// <summary>Offers a key to the view's KeyPress handlers; true if one handled it.</summary>
		internal bool DispatchKey(KeyEvent e)
		{
			if (KeyPress == null)
				return false;
			var args = new KeyEventArgs(true, e.KeyCode, e);
			KeyPress(this, args);
			return args.Handled;
		}

		internal bool DispatchTouch(MotionEvent e)
		{
			if (Touch == null)
				return false;
			var args = new TouchEventArgs(true, e);
			Touch(this, args);
			return args.Handled;
		}

		internal void OnFocusChanged(bool hasFocus) => FocusChange?.Invoke(this, new FocusChangeEventArgs(hasFocus));

		public bool RequestFocus()
		{
			if (!(Focusable || FocusableInTouchMode) || !IsShown)
				return false;
			DeviceHost.SetFocus(this);
			return true;
		}

		public virtual void ClearFocus()
		{
			if (IsFocused)
				DeviceHost.SetFocus(null);
		}

		/// <summary>
		/// Every view here starts with Id -1, so asking for -1 gives back the first view that has
		/// no id; Android treats -1 as "no id" and returns null.
		/// </summary>
		public virtual View FindViewById(int id) => id == Id ? this : null;

		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

		public virtual View FindViewWithTag(Java.Lang.Object tag) => Equals(Tag, tag) ? this : null;

		public virtual void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

		public virtual void SetBackgroundResource(int resid) => Background = new ResourceDrawable(resid);

		public virtual void SetMinimumWidth(int minWidth) => MinimumWidth = minWidth;

		public virtual void SetMinimumHeight(int minHeight) => MinimumHeight = minHeight;

		/// <summary>
		/// Padding is dropped and not stored; Android keeps it and reports it back through the
		/// view's padding getters.
		/// </summary>
		public virtual void SetPadding(int left, int top, int right, int bottom)
		{
		}

		public virtual ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);

		public virtual void AddOnLayoutChangeListener(IOnLayoutChangeListener listener)
		{
			// The listener is called once, soon after registration, with old and new bounds equal;
			// Android calls it on later layout passes until it is removed.
			OS.MainLoop.Instance.Post(() => listener.OnLayoutChange(this, Left, Top, Left + Width, Top + Height, Left, Top, Left + Width, Top + Height));
		}

		/// <summary>
		/// Does nothing here, so a call already posted by AddOnLayoutChangeListener still runs.
		/// </summary>
		public virtual void RemoveOnLayoutChangeListener(IOnLayoutChangeListener listener)
		{
		}

		public bool Post(Action action)
		{
			OS.MainLoop.Instance.Post(action);
			return true;
		}

		public bool PostDelayed(Action action, long delayMillis)
		{
			OS.MainLoop.Instance.Post(action, delayMillis);
			return true;
		}

		/// <summary>
		/// Invalidate and RequestLayout do nothing here, as nothing is drawn or laid out.
		/// </summary>
		public virtual void Invalidate()
		{
		}

		public virtual void RequestLayout()
		{
		}

		/// <summary>What the screen print shows of this view besides its id and class (text, state...).</summary>
		internal virtual void Describe(List<string> parts)
		{
			if (!Enabled)
				parts.Add("disabled");
			if (IsFocused)
				parts.Add("focused");
			if (Selected)
				parts.Add("selected");
		}

		public interface IOnClickListener : IJavaObject
		{
			void OnClick(View v);
		}

		public interface IOnLayoutChangeListener : IJavaObject
		{
			void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom);
		}

		public class LongClickEventArgs : EventArgs
		{
			public LongClickEventArgs(bool handled)
			{
				Handled = handled;
			}

			public bool Handled { get; set; }
		}

		public class KeyEventArgs : EventArgs
		{
			public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e)
			{
				Handled = handled;
				KeyCode = keyCode;
				Event = e;
			}

			public bool Handled { get; set; }

			public Keycode KeyCode { get; }

			public KeyEvent Event { get; }
		}

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs(bool handled, MotionEvent e)
			{
				Handled = handled;
				Event = e;
			}

			public bool Handled { get; set; }

			public MotionEvent Event { get; }
		}

		public class FocusChangeEventArgs : EventArgs
		{
			public FocusChangeEventArgs(bool hasFocus)
			{
				HasFocus = hasFocus;
			}

			public bool HasFocus { get; }
		}
	}

	/// <summary>A view with children.</summary>
	public abstract class ViewGroup : View
	{
		private readonly List<View> m_children = new List<View>();

		protected ViewGroup(Context context)
			: base(context)
		{
		}

		protected ViewGroup(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr)
			: base(context, attrs, defStyleAttr)
		{
		}

		protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public int ChildCount => m_children.Count;

		public View GetChildAt(int index) => index >= 0 && index < m_children.Count ? m_children[index] : null;

		public int IndexOfChild(View child) => m_children.IndexOf(child);

		internal IReadOnlyList<View> Children => m_children;

		public virtual void AddView(View child) => AddView(child, -1);

		public virtual void AddView(View child, ViewGroup.LayoutParams layoutParams)
		{
			child.LayoutParameters = layoutParams;
			AddView(child, -1);
		}

		public virtual void AddView(View child, int width, int height) => AddView(child, new LayoutParams(width, height));

		public virtual void AddView(View child, int index)
		{
			if (child.Parent != null)
				throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
			child.Parent = this;
			// An index past the end appends here; Android throws for an index greater than the
			// child count.
			if (index < 0 || index > m_children.Count)
				m_children.Add(child);
			else
				m_children.Insert(index, child);
		}

		public virtual void RemoveView(View view)
		{
			if (m_children.Remove(view))
				Detach(view);
		}

		public virtual void RemoveViewAt(int index)
		{
			var view = m_children[index];
			m_children.RemoveAt(index);
			Detach(view);
		}

		public virtual void RemoveAllViews()
		{
			foreach (var view in m_children.ToList())
				RemoveView(view);
		}

		private static void Detach(View view)
		{
			view.Parent = null;
			if (DeviceHost.FocusedView != null && IsWithin(DeviceHost.FocusedView, view))
				DeviceHost.SetFocus(null);
		}

		private static bool IsWithin(View view, View ancestor)
		{
			for (; view != null; view = view.Parent)
			{
				if (view == ancestor)
					return true;
			}
			return false;
		}

		/// <summary>
		/// As in View, a search for -1 matches the first view without an id, where Android returns
		/// null.
		/// </summary>
		public override View FindViewById(int id)
		{
			if (id == Id)
				return this;
			foreach (var child in m_children)
			{
				var found = child.FindViewById(id);
				if (found != null)
					return found;
			}
			return null;
		}

		public override View FindViewWithTag(Java.Lang.Object tag) => base.FindViewWithTag(tag) ?? m_children.Select(x => x.FindViewWithTag(tag)).FirstOrDefault(x => x != null);

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int FillParent = -1;
			public const int WrapContent = -2;

			public LayoutParams(int width, int height)
			{
				Width = width;
				Height = height;
			}

			public LayoutParams(LayoutParams source)
				: this(source.Width, source.Height)
			{
			}

			public int Width { get; set; }

			public int Height { get; set; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height)
				: base(width, height)
			{
			}

			public MarginLayoutParams(LayoutParams source)
				: base(source)
			{
			}

			public int LeftMargin { get; set; }

			public int TopMargin { get; set; }

			public int RightMargin { get; set; }

			public int BottomMargin { get; set; }

			public void SetMargins(int left, int top, int right, int bottom)
			{
				LeftMargin = left;
				TopMargin = top;
				RightMargin = right;
				BottomMargin = bottom;
			}
		}
	}

	/// <summary>Observers of a view tree: pre-draw listeners get a few "frames" on the main loop (until they remove themselves).</summary>
	public sealed class ViewTreeObserver : Java.Lang.Object
	{
		private readonly View m_view;
		private readonly List<IOnPreDrawListener> m_preDrawListeners = new List<IOnPreDrawListener>();
		private bool m_framePending;

		internal ViewTreeObserver(View view)
		{
			m_view = view;
		}

		public bool IsAlive => true;

		public void AddOnPreDrawListener(IOnPreDrawListener listener)
		{
			m_preDrawListeners.Add(listener);
			// Each add starts up to five rounds, 16 ms apart, if no round is pending, and the
			// rounds stop early once no listener is left; Android calls pre-draw listeners before
			// every frame it draws.
			ScheduleFrames(5);
		}

		public void RemoveOnPreDrawListener(IOnPreDrawListener listener) => m_preDrawListeners.Remove(listener);

		private void ScheduleFrames(int count)
		{
			if (m_framePending || count == 0)
				return;
			m_framePending = true;
			OS.MainLoop.Instance.Post(() =>
			{
				m_framePending = false;
				foreach (var listener in m_preDrawListeners.ToList())
					listener.OnPreDraw();
				if (m_preDrawListeners.Count != 0)
					ScheduleFrames(count - 1);
			}, 16);
		}

		public interface IOnPreDrawListener : IJavaObject
		{
			bool OnPreDraw();
		}
	}

	/// <summary>Animations end at once: the target values are applied when set.</summary>
	public class ViewPropertyAnimator : Java.Lang.Object
	{
		private readonly View m_view;

		internal ViewPropertyAnimator(View view)
		{
			m_view = view;
		}

		public virtual ViewPropertyAnimator Alpha(float value)
		{
			m_view.Alpha = value;
			return this;
		}

		/// <summary>
		/// Duration and delay are ignored, and Start and Cancel do nothing, since Alpha is applied
		/// at once.
		/// </summary>
		public virtual ViewPropertyAnimator SetDuration(long duration) => this;

		public virtual ViewPropertyAnimator SetStartDelay(long delay) => this;

		public virtual void Start()
		{
		}

		public virtual void Cancel()
		{
		}
	}

	/// <summary>A touch: only what a handler may read.</summary>
	public sealed class MotionEvent : Java.Lang.Object
	{
		internal MotionEvent(MotionEventActions action)
		{
			Action = action;
		}

		public MotionEventActions Action { get; }
	}

	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2,
		Cancel = 3,
	}
}
