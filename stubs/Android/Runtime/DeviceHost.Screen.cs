// Stand-in for the Android device's screen and input (stubs/Android): a text print of the screen and a person's input handed over by the host; not part of the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Android.Runtime
{
	public static partial class DeviceHost
	{
		private static readonly List<Dialog> s_dialogs = new List<Dialog>();
		private static readonly List<string> s_toasts = new List<string>();
		private static readonly List<string> s_opened = new List<string>();

		/// <summary>The view that has the focus (keys go to it), or null.</summary>
		public static View FocusedView { get; private set; }

		/// <summary>
		/// The screen as text: the current activity, its fragments and options menu, each visible view (class, #id,
		/// text and state; layouts without an id are left out), then the shown dialogs, and the toasts and outside
		/// intents (a browser, a share sheet) since the last print.
		/// </summary>
		public static string PrintScreen() => RunOnMainThread(() =>
		{
			var text = new StringBuilder();
			var activity = ActivityStack.Top;
			text.AppendLine("activity: " + (activity == null ? "none" : activity.GetType().FullName + (activity.IsFinishing ? " (finishing)" : "")));
			if (activity != null)
			{
				foreach (var line in DescribeFragments(activity))
					text.AppendLine(line);
				if (activity.OptionsMenu != null || activity.HomeAsUp)
				{
					var items = activity.OptionsMenu?.Items.Where(x => x.IsVisible).Select(x => "\"" + x.Title + "\"" + (IdName(x.ItemId) is string id ? " #" + id : "")) ?? Enumerable.Empty<string>();
					text.AppendLine("menu: " + string.Join(", ", (activity.HomeAsUp ? new[] { "#home" } : new string[0]).Concat(items)));
				}
				DescribeView(activity.Window.DecorView, 1, text);
			}
			foreach (var dialog in Dialogs)
			{
				text.AppendLine("dialog: " + dialog.GetType().Name + string.Concat(dialog.DescribeHeader().Select(x => " " + x)));
				DescribeView(dialog.Content, 1, text);
			}
			lock (s_toasts)
			{
				foreach (var toast in s_toasts)
					text.AppendLine("toast: \"" + toast + "\"");
				s_toasts.Clear();
				foreach (var opened in s_opened)
					text.AppendLine("opened: " + opened);
				s_opened.Clear();
			}
			return text.ToString();
		});

		/// <summary>Clicks the visible view with this id name (or else this text), a link in a text by the link's text, or an options-menu item. Index picks
		/// among several matches ("name[2]" also works). Returns false if nothing took the click.</summary>
		public static bool Click(string target, int index = 0) => Input(() =>
		{
			var view = Find(target, ref index);
			if (view == null)
				return ClickLink(target) || SelectMenuItem(target);
			if (!view.Enabled)
				return false;
			if (view.Focusable)
				SetFocus(view);
			return ClickView(view);
		});

		/// <summary>Types the text into the visible field with this id name (a seek or rating bar takes a number).</summary>
		public static bool SetText(string target, string text) => Input(() =>
		{
			var index = 0;
			var view = Find(target, ref index);
			if (view == null || !view.Enabled)
				return false;
			SetFocus(view);
			switch (view)
			{
				case SeekBar seekBar:
					seekBar.UserSeek(int.Parse(text));
					return true;
				case RatingBar ratingBar:
					ratingBar.SetRating(float.Parse(text, System.Globalization.CultureInfo.InvariantCulture), true);
					return true;
				case TextView textView:
					textView.Text = text;
					return true;
				default:
					return false;
			}
		});

		/// <summary>Presses a key: back, up, down, left, right, center (ok), enter, menu, search, play, pause, playpause,
		/// rewind, fastforward, next; or a Keycode name.</summary>
		public static bool Key(string name) => Input(() =>
		{
			var code = ParseKey(name);
			var down = new KeyEvent(KeyEventActions.Down, code);
			var up = new KeyEvent(KeyEventActions.Up, code);
			var dialog = Dialogs.LastOrDefault();
			if (dialog != null)
			{
				if (FocusedView != null && FocusedView.RootView == dialog.Window.DecorView && KeyToView(FocusedView, down, up))
					return true;
				dialog.DispatchKey(down, up);
				return true;
			}
			var activity = ActivityStack.Top;
			if (activity == null)
				return false;
			if (FocusedView != null && FocusedView.RootView == activity.Window.DecorView && KeyToView(FocusedView, down, up))
				return true;
			switch (code)
			{
				case Keycode.Back:
					activity.OnBackPressed();
					return true;
				case Keycode.DpadUp:
				case Keycode.DpadLeft:
				case Keycode.DpadDown:
				case Keycode.DpadRight:
					return MoveFocus(activity.Window.DecorView, code == Keycode.DpadDown || code == Keycode.DpadRight);
				case Keycode.MediaPlay:
				case Keycode.MediaPause:
				case Keycode.MediaPlayPause:
				case Keycode.MediaRewind:
				case Keycode.MediaFastForward:
				case Keycode.MediaNext:
					return MediaKey(activity, code);
				default:
					return false;
			}
		});

		/// <summary>On a Leanback screen: clicks item ITEM of row ROW (each a 0-based number or a header/item text).</summary>
		public static bool Select(string row, string item) => Input(() => Android.Support.V17.Leanback.Widget.RowsView.Select(ActivityStack.Top, row, item));

		/// <summary>The visible view with this id name (or else this text), or null.</summary>
		public static View FindView(string target, int index = 0) => RunOnMainThread(() => Find(target, ref index));

		private static bool Input(Func<bool> action)
		{
			var result = RunOnMainThread(action);
			WaitIdle();
			return result;
		}

		internal static IReadOnlyList<Dialog> Dialogs
		{
			get
			{
				lock (s_dialogs)
					return s_dialogs.ToList();
			}
		}

		internal static void AddDialog(Dialog dialog)
		{
			lock (s_dialogs)
			{
				s_dialogs.Remove(dialog);
				s_dialogs.Add(dialog);
			}
		}

		internal static void RemoveDialog(Dialog dialog)
		{
			lock (s_dialogs)
				s_dialogs.Remove(dialog);
		}

		internal static void AddToast(string text)
		{
			lock (s_toasts)
				s_toasts.Add(text);
			Console.Error.WriteLine("toast: " + text);
		}

		internal static void RecordExternalIntent(Intent intent)
		{
			lock (s_toasts)
				s_opened.Add(intent.ChooserTarget != null ? "chooser \"" + intent.GetStringExtra(Intent.ExtraTitle) + "\" for " + intent.ChooserTarget : intent.ToString());
		}

		internal static void SetFocus(View view)
		{
			var old = FocusedView;
			if (old == view)
				return;
			FocusedView = view;
			old?.OnFocusChanged(false);
			view?.OnFocusChanged(true);
		}

		internal static string IdName(int id) => id == -1 ? null : ResourceIndex.GetName("id", id);

		/// <summary>An id for a view the stand-in makes itself (found by this name like the app's ids).</summary>
		internal static int SyntheticId(string name) => ResourceIndex.GetOrAddId(name);

		/// <summary>The views a person can reach now: the front dialog's, else the current activity's.</summary>
		private static View ScreenRoot => Dialogs.LastOrDefault()?.Window.DecorView ?? ActivityStack.Top?.Window.DecorView;

		private static IEnumerable<View> VisibleViews(View view)
		{
			if (view.Visibility != ViewStates.Visible)
				yield break;
			yield return view;
			if (view is ViewGroup group)
			{
				foreach (var child in group.Children.ToList().SelectMany(VisibleViews))
					yield return child;
			}
		}

		private static View Find(string target, ref int index)
		{
			var bracket = target.IndexOf('[');
			if (bracket > 0 && target.EndsWith("]", StringComparison.Ordinal))
			{
				index = int.Parse(target.Substring(bracket + 1, target.Length - bracket - 2));
				target = target.Substring(0, bracket);
			}
			var root = ScreenRoot;
			if (root == null)
				return null;
			var views = VisibleViews(root).ToList();
			var matches = views.Where(x => string.Equals(IdName(x.Id), target, StringComparison.OrdinalIgnoreCase)).ToList();
			if (matches.Count == 0)
				matches = views.Where(x => x is TextView text && string.Equals(text.ShownText.Trim(), target.Trim(), StringComparison.OrdinalIgnoreCase)).ToList();
			return index < matches.Count ? matches[index] : null;
		}

		/// <summary>Clicks the link (clickable span of a shown text) whose own text is the target.</summary>
		private static bool ClickLink(string target)
		{
			var root = ScreenRoot;
			foreach (var text in root == null ? Enumerable.Empty<TextView>() : VisibleViews(root).OfType<TextView>())
			{
				var spanned = text.TextFormatted as Android.Text.ISpanned;
				var span = text.ClickableSpans.FirstOrDefault(x => string.Equals(text.Text.Substring(spanned.GetSpanStart(x), spanned.GetSpanEnd(x) - spanned.GetSpanStart(x)).Trim(), target.Trim(), StringComparison.OrdinalIgnoreCase));
				if (span != null)
				{
					span.OnClick(text);
					return true;
				}
			}
			return false;
		}

		private static bool SelectMenuItem(string target)
		{
			var activity = ActivityStack.Top;
			if (activity == null || Dialogs.Count != 0)
				return false;
			if (activity.HomeAsUp && string.Equals(target, "home", StringComparison.OrdinalIgnoreCase))
				return activity.SelectMenuItem(new Android.Views.MenuItem { ItemId = Android.Resource.Id.Home, Title = "home" });
			var item = activity.OptionsMenu?.Items.FirstOrDefault(x => x.IsVisible && (string.Equals(IdName(x.ItemId), target, StringComparison.OrdinalIgnoreCase) || string.Equals(x.Title, target, StringComparison.OrdinalIgnoreCase)));
			return item != null && item.IsEnabled && activity.SelectMenuItem(item);
		}

		/// <summary>A click goes to the view, or to the nearest ancestor that takes clicks (a list item, a Leanback card).</summary>
		private static bool ClickView(View view)
		{
			if (view is TextView text && !view.HasClickHandler && text.ClickableSpans.Any())
			{
				text.ClickableSpans.First().OnClick(view);
				return true;
			}
			for (var current = view; current != null; current = current.Parent)
			{
				if (current.HasClickHandler || current is CompoundButton)
					return current.PerformClick() || current is CompoundButton;
				if (current.Parent is AdapterView adapterView)
					return adapterView.ClickItem(current);
				if (Android.Support.V17.Leanback.Widget.RowsView.ClickItem(current))
					return true;
			}
			return view.PerformClick();
		}

		private static bool KeyToView(View view, KeyEvent down, KeyEvent up)
		{
			if (view.DispatchKey(down) | view.DispatchKey(up))
				return true;
			if (down.KeyCode == Keycode.Enter || down.KeyCode == Keycode.DpadCenter)
			{
				if (view is TextView text && !(view is Button) && text.DispatchEditorAction(up))
					return true;
				if (view.Enabled)
					return ClickView(view);
			}
			return false;
		}

		private static bool MoveFocus(View root, bool forward)
		{
			var focusable = VisibleViews(root).Where(x => x.Focusable && x.Enabled).ToList();
			if (focusable.Count == 0)
				return false;
			var index = focusable.IndexOf(FocusedView);
			index = index < 0 ? 0 : Math.Max(0, Math.Min(focusable.Count - 1, index + (forward ? 1 : -1)));
			SetFocus(focusable[index]);
			return true;
		}

		private static bool MediaKey(Activity activity, Keycode code)
		{
			var controls = activity.MediaController?.GetTransportControls();
			if (controls == null)
				return false;
			switch (code)
			{
				case Keycode.MediaPlay:
					controls.Play();
					break;
				case Keycode.MediaPause:
					controls.Pause();
					break;
				case Keycode.MediaPlayPause:
					controls.Play();
					break;
				case Keycode.MediaRewind:
					controls.Rewind();
					break;
				case Keycode.MediaFastForward:
					controls.FastForward();
					break;
				default:
					controls.SkipToNext();
					break;
			}
			return true;
		}

		private static Keycode ParseKey(string name)
		{
			switch (name.Trim().ToLowerInvariant())
			{
				case "up":
					return Keycode.DpadUp;
				case "down":
					return Keycode.DpadDown;
				case "left":
					return Keycode.DpadLeft;
				case "right":
					return Keycode.DpadRight;
				case "center":
				case "ok":
				case "select":
					return Keycode.DpadCenter;
				case "play":
					return Keycode.MediaPlay;
				case "pause":
					return Keycode.MediaPause;
				case "playpause":
					return Keycode.MediaPlayPause;
				case "rewind":
					return Keycode.MediaRewind;
				case "fastforward":
				case "ff":
					return Keycode.MediaFastForward;
				case "next":
					return Keycode.MediaNext;
				default:
					return (Keycode)Enum.Parse(typeof(Keycode), name.Trim(), true);
			}
		}

		private static IEnumerable<string> DescribeFragments(Activity activity)
		{
			var managers = new List<(string Family, IEnumerable<IFragmentPeer> Fragments)> { ("", activity.FragmentCore.Fragments) };
			if (activity is Android.Support.V4.App.FragmentActivity support)
				managers.Add(("", support.SupportCore.Fragments));
			return managers.SelectMany(x => DescribeFragments(x.Fragments, 0));
		}

		private static IEnumerable<string> DescribeFragments(IEnumerable<IFragmentPeer> fragments, int depth)
		{
			foreach (var fragment in fragments.ToList())
			{
				var record = fragment.Record;
				var parts = new List<string> { new string(' ', depth * 2) + "fragment: " + fragment.GetType().FullName };
				if (record.ContainerId != 0 && IdName(record.ContainerId) is string container)
					parts.Add("in #" + container);
				if (record.Tag != null)
					parts.Add("tag \"" + record.Tag + "\"");
				if (record.Hidden)
					parts.Add("hidden");
				if (record.Dialog != null)
					parts.Add("dialog");
				yield return string.Join(" ", parts);
				if (record.Children != null)
				{
					foreach (var line in DescribeFragments(record.Children.Fragments, depth + 1))
						yield return line;
				}
			}
		}

		private static readonly Type[] s_plainLayouts = { typeof(FrameLayout), typeof(LinearLayout), typeof(RelativeLayout), typeof(ScrollView), typeof(AbsoluteLayout) };

		private static void DescribeView(View view, int depth, StringBuilder text)
		{
			if (view.Visibility != ViewStates.Visible)
				return;
			var shown = !(s_plainLayouts.Contains(view.GetType()) && (IdName(view.Id) == null || view.Id == Android.Resource.Id.Content));
			if (shown)
			{
				var parts = new List<string> { view.GetType().Name };
				if (IdName(view.Id) is string id)
					parts.Add("#" + id);
				view.Describe(parts);
				text.Append(' ', depth * 2).AppendLine(string.Join(" ", parts));
			}
			if (view is ViewGroup group)
			{
				foreach (var child in group.Children.ToList())
					DescribeView(child, shown ? depth + 1 : depth, text);
			}
		}
	}
}
