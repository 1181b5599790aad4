// Stand-in for Android.Views (keys, menus, window, display) of Mono.Android (stubs/Android): plain state holders; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public enum Keycode
	{
		Unknown = 0,
		Home = 3,
		Back = 4,
		DpadUp = 19,
		DpadDown = 20,
		DpadLeft = 21,
		DpadRight = 22,
		DpadCenter = 23,
		Tab = 61,
		Space = 62,
		Enter = 66,
		Del = 67,
		Menu = 82,
		Search = 84,
		MediaPlayPause = 85,
		MediaStop = 86,
		MediaNext = 87,
		MediaPrevious = 88,
		MediaRewind = 89,
		MediaFastForward = 90,
		Escape = 111,
		MediaPlay = 126,
		MediaPause = 127,
	}

	public enum KeyEventActions
	{
		Down = 0,
		Up = 1,
		Multiple = 2,
	}

	public class KeyEvent : Java.Lang.Object
	{
		public KeyEvent(KeyEventActions action, Keycode code)
		{
			Action = action;
			KeyCode = code;
		}

		public virtual KeyEventActions Action { get; }

		public virtual Keycode KeyCode { get; }

		/// <summary>
		/// Both values are fixed, so every event reads as an uncancelled first press, whereas
		/// Android reports the event's own flag and repeat count.
		/// </summary>
		public virtual bool IsCanceled => false;

		public virtual int RepeatCount => 0;
	}

	public enum FocusSearchDirection
	{
		Backward = 1,
		Forward = 2,
		Left = 17,
		Up = 33,
		Right = 66,
		Down = 130,
	}

	[Flags]
	public enum ShowAsAction
	{
		Never = 0,
		IfRoom = 1,
		Always = 2,
		WithText = 4,
		CollapseActionView = 8,
	}

	public enum WindowFeatures
	{
		OptionsPanel = 0,
		NoTitle = 1,
		ActionBar = 8,
	}

	public interface IMenu : IJavaObject
	{
		IMenuItem Add(int groupId, int itemId, int order, string title);

		IMenuItem Add(string title);

		IMenuItem FindItem(int id);

		IMenuItem GetItem(int index);

		int Size();

		void Clear();
	}

	public interface IMenuItem : IJavaObject
	{
		int ItemId { get; }

		int GroupId { get; }

		string Title { get; }

		bool IsVisible { get; }

		bool IsEnabled { get; }

		IMenuItem SetIcon(int iconRes);

		IMenuItem SetVisible(bool visible);

		IMenuItem SetEnabled(bool enabled);

		IMenuItem SetTitle(string title);

		void SetShowAsAction([GeneratedEnum] ShowAsAction actionEnum);
	}

	/// <summary>An options menu: its items in order.</summary>
	internal sealed class Menu : Java.Lang.Object, IMenu
	{
		private readonly List<MenuItem> m_items = new List<MenuItem>();

		public IReadOnlyList<MenuItem> Items => m_items.OrderBy(x => x.Order).ToList();

		public IMenuItem Add(int groupId, int itemId, int order, string title)
		{
			var item = new MenuItem { GroupId = groupId, ItemId = itemId, Order = order, Title = title };
			m_items.Add(item);
			return item;
		}

		public IMenuItem Add(string title) => Add(0, 0, 0, title);

		public IMenuItem FindItem(int id) => m_items.FirstOrDefault(x => x.ItemId == id);

		public IMenuItem GetItem(int index) => Items[index];

		public int Size() => m_items.Count;

		public void Clear() => m_items.Clear();
	}

	internal sealed class MenuItem : Java.Lang.Object, IMenuItem
	{
		public int ItemId { get; set; }

		public int GroupId { get; set; }

		public int Order { get; set; }

		public string Title { get; set; }

		public bool IsVisible { get; private set; } = true;

		public bool IsEnabled { get; private set; } = true;

		/// <summary>
		/// The icon is dropped, whereas Android stores it on the item.
		/// </summary>
		public IMenuItem SetIcon(int iconRes) => this;

		public IMenuItem SetVisible(bool visible)
		{
			IsVisible = visible;
			return this;
		}

		public IMenuItem SetEnabled(bool enabled)
		{
			IsEnabled = enabled;
			return this;
		}

		public IMenuItem SetTitle(string title)
		{
			Title = title;
			return this;
		}

		/// <summary>
		/// This is ignored, whereas Android records how the item shows in the action bar.
		/// </summary>
		public void SetShowAsAction([GeneratedEnum] ShowAsAction actionEnum)
		{
		}
	}

	/// <summary>Reads the app's embedded menu files (Resources/menu/NAME.xml): each item's id and title.</summary>
	public class MenuInflater : Java.Lang.Object
	{
		private readonly Context m_context;

		public MenuInflater(Context context)
		{
			m_context = context;
		}

		public virtual void Inflate(int menuRes, IMenu menu)
		{
			var name = ResourceIndex.GetName("menu", menuRes);
			var document = name == null ? null : ResourceIndex.OpenXml("menu", name);
			if (document == null)
				throw new InflateException($"Menu resource #0x{menuRes:x} ({name}) not found");
			var order = 0;
			// Only id and title are read, and groups, orderInCategory, visible, enabled, icon and
			// showAsAction are ignored. Items of submenus land in this menu, whereas Android
			// honours all of these.
			foreach (var element in document.Descendants().Where(x => x.Name.LocalName == "item"))
			{
				var id = element.Attributes().FirstOrDefault(x => x.Name.LocalName == "id")?.Value;
				var title = element.Attributes().FirstOrDefault(x => x.Name.LocalName == "title")?.Value;
				menu.Add(0, id == null ? 0 : LayoutInflater.ParseId(id), order++, title == null ? null : ResourceIndex.Resolve(title));
			}
		}
	}

	public class InflateException : Exception
	{
		public InflateException(string message)
			: base(message)
		{
		}
	}

	public abstract class Window : Java.Lang.Object
	{
		public abstract View DecorView { get; }

		public virtual void SetContentView(View view)
		{
			var content = (ViewGroup)DecorView.FindViewById(Android.Resource.Id.Content);
			content.RemoveAllViews();
			content.AddView(view);
		}
	}

	/// <summary>An activity's or dialog's window: a decor view holding the content frame (android:id/content).</summary>
	internal sealed class DeviceWindow : Window
	{
		private readonly Android.Widget.FrameLayout m_decor;

		public DeviceWindow(Context context)
		{
			m_decor = new Android.Widget.FrameLayout(context) { m_windowToken = new WindowToken() };
			m_decor.AddView(new Android.Widget.FrameLayout(context) { Id = Android.Resource.Id.Content });
		}

		public override View DecorView => m_decor;

		public ViewGroup Content => (ViewGroup)m_decor.GetChildAt(0);

		private sealed class WindowToken : Java.Lang.Object, OS.IBinder
		{
		}
	}

	public class ContextThemeWrapper : ContextWrapper
	{
		public ContextThemeWrapper()
		{
		}

		/// <summary>
		/// The theme id is dropped, whereas Android applies that theme.
		/// </summary>
		public ContextThemeWrapper(Context baseContext, int themeResId)
			: base(baseContext)
		{
		}

		public ContextThemeWrapper(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}
	}

	public class Display : Java.Lang.Object
	{
		public void GetMetrics(DisplayMetrics outMetrics)
		{
			var metrics = DeviceHost.ResourcesInstance.DisplayMetrics;
			outMetrics.Density = metrics.Density;
			outMetrics.DensityDpi = metrics.DensityDpi;
			outMetrics.ScaledDensity = metrics.ScaledDensity;
			outMetrics.WidthPixels = metrics.WidthPixels;
			outMetrics.HeightPixels = metrics.HeightPixels;
		}
	}

	public interface IWindowManager : IJavaObject
	{
		Display DefaultDisplay { get; }
	}

	internal sealed class DeviceWindowManager : Java.Lang.Object, IWindowManager
	{
		public Display DefaultDisplay { get; } = new Display();
	}

	/// <summary>Orientation changes come from sensors; the stand-in device has none, so only Enable/Disable are kept.</summary>
	public abstract class OrientationEventListener : Java.Lang.Object
	{
		public OrientationEventListener(Context context)
		{
		}

		public bool IsEnabled { get; private set; }

		public virtual void Enable() => IsEnabled = true;

		public virtual void Disable() => IsEnabled = false;

		public abstract void OnOrientationChanged(int orientation);
	}

	public class SurfaceView : View
	{
		public SurfaceView(Context context)
			: base(context)
		{
		}

		public SurfaceView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}
	}
}
