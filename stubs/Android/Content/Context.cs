// Stand-in for Android.Content of Mono.Android (stubs/Android): contexts, intents, broadcasts and preferences of the one app on the stand-in device; not the real library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Content
{
	/// <summary>The app's view of the device. Every context of the one app shares the device's state (DeviceHost).</summary>
	public abstract class Context : Java.Lang.Object
	{
		public const string AlarmService = "alarm";
		public const string ClipboardService = "clipboard";
		public const string ConnectivityService = "connectivity";
		public const string InputMethodService = "input_method";
		public const string LayoutInflaterService = "layout_inflater";
		public const string LocationService = "location";
		public const string UiModeService = "uimode";
		public const string WindowService = "window";

		public abstract Context ApplicationContext { get; }

		public abstract ContentResolver ContentResolver { get; }

		public abstract PackageManager PackageManager { get; }

		public abstract string PackageName { get; }

		public abstract Resources Resources { get; }

		public abstract ISharedPreferences GetSharedPreferences(string name, [GeneratedEnum] FileCreationMode mode);

		public abstract Java.Lang.Object GetSystemService(string name);

		public abstract Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter);

		public abstract void UnregisterReceiver(BroadcastReceiver receiver);

		public abstract void SendBroadcast(Intent intent);

		public abstract void StartActivity(Intent intent);

		public void StartActivity(Type type) => StartActivity(new Intent(this, type));

		public string GetString(int resId) => Resources.GetString(resId);

		public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
	}

	public class ContextWrapper : Context
	{
		private Context m_base;

		public ContextWrapper()
		{
		}

		public ContextWrapper(Context baseContext)
		{
			m_base = baseContext;
		}

		public ContextWrapper(IntPtr javaReference, JniHandleOwnership transfer)
		{
		}

		public Context BaseContext => m_base;

		protected virtual void AttachBaseContext(Context baseContext) => m_base = baseContext;

		public override Context ApplicationContext => DeviceHost.ApplicationInstance;

		public override ContentResolver ContentResolver => DeviceHost.ContentResolverInstance;

		public override PackageManager PackageManager => DeviceHost.PackageManagerInstance;

		public override string PackageName => DeviceHost.PackageName;

		public override Resources Resources => DeviceHost.ResourcesInstance;

		/// <summary>
		/// The mode is ignored in this stub. Preferences are kept as JSON (see SharedPreferences),
		/// not as the XML file that Android keeps under shared_prefs.
		/// </summary>
		public override ISharedPreferences GetSharedPreferences(string name, [GeneratedEnum] FileCreationMode mode) => SharedPreferences.Get(name);

		public override Java.Lang.Object GetSystemService(string name) => name == LayoutInflaterService ? LayoutInflater.From(this) : DeviceHost.GetSystemService(name);

		/// <summary>
		/// Android returns the latest sticky broadcast that matches the filter, or null. This stub
		/// always returns null, so a sticky intent never reaches the caller.
		/// </summary>
		public override Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
		{
			lock (DeviceHost.Receivers)
				DeviceHost.Receivers.Add((receiver, filter, this));
			return null;
		}

		/// <summary>
		/// On an unknown receiver this stub throws System.ArgumentException, where Android throws
		/// Java's IllegalArgumentException.
		/// </summary>
		public override void UnregisterReceiver(BroadcastReceiver receiver)
		{
			lock (DeviceHost.Receivers)
			{
				if (DeviceHost.Receivers.RemoveAll(x => x.Receiver == receiver) == 0)
					throw new ArgumentException("Receiver not registered: " + receiver);
			}
		}

		/// <summary>Delivers the intent to each receiver registered for its action, on the main thread.</summary>
		public override void SendBroadcast(Intent intent) => DeviceHost.Broadcast(intent);

		public override void StartActivity(Intent intent) => ActivityStack.Start(this as Activity, intent, -1);
	}

	public abstract class ContentResolver : Java.Lang.Object
	{
	}

	internal sealed class DeviceContentResolver : ContentResolver
	{
	}

	[Flags]
	public enum ActivityFlags
	{
		ClearTask = 0x8000,
		ReorderToFront = 0x20000,
		ClearTop = 0x4000000,
		NewTask = 0x10000000,
		SingleTop = 0x20000000,
		NoHistory = 0x40000000,
	}

	[Flags]
	public enum FileCreationMode
	{
		Private = 0,
		WorldReadable = 1,
		WorldWriteable = 2,
		Append = 32768,
	}

	/// <summary>What to start or broadcast: an action or an activity class, with data and extras.</summary>
	public class Intent : Java.Lang.Object
	{
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionChooser = "android.intent.action.CHOOSER";
		public const string CategoryLauncher = "android.intent.category.LAUNCHER";
		public const string CategoryLeanbackLauncher = "android.intent.category.LEANBACK_LAUNCHER";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";
		public const string ExtraText = "android.intent.extra.TEXT";
		public const string ExtraTitle = "android.intent.extra.TITLE";
		public const string ExtraIntent = "android.intent.extra.INTENT";

		private Bundle m_extras;
		private string m_type;

		public Intent()
		{
		}

		public Intent(string action)
		{
			Action = action;
		}

		public Intent(string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		/// <summary>
		/// The package context is ignored here, and Component holds the activity Type rather than
		/// an Android ComponentName made of a package and a class name.
		/// </summary>
		public Intent(Context packageContext, Type type)
		{
			Component = type;
		}

		public Intent(Intent original)
		{
			Action = original.Action;
			Data = original.Data;
			Flags = original.Flags;
			Component = original.Component;
			m_type = original.m_type;
			foreach (var category in original.Categories)
				Categories.Add(category);
			if (original.m_extras != null)
				m_extras = new Bundle(original.m_extras);
		}

		public virtual string Action { get; set; }

		public virtual Android.Net.Uri Data { get; set; }

		public virtual ActivityFlags Flags { get; set; }

		/// <summary>The activity class this intent names, if any.</summary>
		public Type Component { get; set; }

		public virtual string Type => m_type;

		public IList<string> Categories { get; } = new List<string>();

		public virtual Bundle Extras => m_extras;

		private Bundle EnsureExtras() => m_extras ?? (m_extras = new Bundle());

		public virtual Intent SetAction(string action)
		{
			Action = action;
			return this;
		}

		/// <summary>
		/// On Android, SetData clears the type and SetType clears the data. In this stub each one
		/// leaves the other as it was.
		/// </summary>
		public virtual Intent SetData(Android.Net.Uri data)
		{
			Data = data;
			return this;
		}

		public virtual Intent SetType(string type)
		{
			m_type = type;
			return this;
		}

		public virtual Intent SetClass(Context packageContext, Type type)
		{
			Component = type;
			return this;
		}

		public virtual Intent SetFlags([GeneratedEnum] ActivityFlags flags)
		{
			Flags = flags;
			return this;
		}

		public virtual Intent AddFlags([GeneratedEnum] ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}

		public virtual Intent AddCategory(string category)
		{
			Categories.Add(category);
			return this;
		}

		public virtual Intent PutExtra(string name, string value)
		{
			EnsureExtras().PutString(name, value);
			return this;
		}

		public virtual Intent PutExtra(string name, int value)
		{
			EnsureExtras().PutInt(name, value);
			return this;
		}

		public virtual Intent PutExtra(string name, bool value)
		{
			EnsureExtras().PutBoolean(name, value);
			return this;
		}

		public virtual Intent PutExtra(string name, Bundle value)
		{
			EnsureExtras().PutBundle(name, value);
			return this;
		}

		public virtual Intent PutExtras(Bundle extras)
		{
			EnsureExtras().PutAll(extras);
			return this;
		}

		public virtual bool HasExtra(string name) => m_extras != null && m_extras.ContainsKey(name);

		public virtual string GetStringExtra(string name) => m_extras?.GetString(name);

		public virtual int GetIntExtra(string name, int defaultValue) => m_extras == null ? defaultValue : m_extras.GetInt(name, defaultValue);

		public virtual bool GetBooleanExtra(string name, bool defaultValue) => m_extras == null ? defaultValue : m_extras.GetBoolean(name, defaultValue);

		public virtual Bundle GetBundleExtra(string name) => m_extras?.GetBundle(name);

		/// <summary>
		/// Android puts the target into the ExtraIntent extra. Here it is kept in a private field,
		/// read through ChooserTarget, so the chooser's Extras hold only the title.
		/// </summary>
		public static Intent CreateChooser(Intent target, string title)
		{
			var intent = new Intent(ActionChooser);
			intent.m_chooserTarget = target;
			intent.PutExtra(ExtraTitle, title);
			return intent;
		}

		private Intent m_chooserTarget;

		internal Intent ChooserTarget => m_chooserTarget;

		public override string ToString()
		{
			var parts = new List<string>();
			if (Action != null)
				parts.Add("act=" + Action);
			if (Data != null)
				parts.Add("dat=" + Data);
			if (m_type != null)
				parts.Add("typ=" + m_type);
			if (Component != null)
				parts.Add("cmp=" + Component.Name);
			if (m_extras != null)
				parts.Add("extras=" + m_extras);
			if (m_chooserTarget != null)
				parts.Add("target={" + m_chooserTarget + "}");
			return "Intent { " + string.Join(" ", parts) + " }";
		}
	}

	public class IntentFilter : Java.Lang.Object
	{
		private readonly List<string> m_actions = new List<string>();

		public IntentFilter()
		{
		}

		public IntentFilter(string action)
		{
			m_actions.Add(action);
		}

		public void AddAction(string action) => m_actions.Add(action);

		public bool HasAction(string action) => m_actions.Contains(action);
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		protected BroadcastReceiver()
		{
		}

		public abstract void OnReceive(Context context, Intent intent);
	}

	public interface ISharedPreferences : IJavaObject
	{
		bool Contains(string key);

		ISharedPreferencesEditor Edit();

		string GetString(string key, string defValue);

		int GetInt(string key, int defValue);

		long GetLong(string key, long defValue);

		bool GetBoolean(string key, bool defValue);
	}

	public interface ISharedPreferencesEditor : IJavaObject
	{
		ISharedPreferencesEditor PutString(string key, string value);

		ISharedPreferencesEditor PutInt(string key, int value);

		ISharedPreferencesEditor PutLong(string key, long value);

		ISharedPreferencesEditor PutBoolean(string key, bool value);

		ISharedPreferencesEditor Remove(string key);

		ISharedPreferencesEditor Clear();

		bool Commit();

		void Apply();
	}

	/// <summary>Preferences kept as a JSON file under the data folder (shared_prefs/NAME.json).</summary>
	internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		private static readonly Dictionary<string, SharedPreferences> s_all = new Dictionary<string, SharedPreferences>();
		private readonly string m_path;
		private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

		/// <summary>
		/// Stored numbers are read back as longs and true or false as bools. This matches how the
		/// Editor stores PutInt values.
		/// </summary>
		private SharedPreferences(string path)
		{
			m_path = path;
			if (File.Exists(path))
			{
				foreach (var property in JsonDocument.Parse(File.ReadAllText(path)).RootElement.EnumerateObject())
				{
					var value = property.Value;
					m_values[property.Name] = value.ValueKind == JsonValueKind.String ? value.GetString() : value.ValueKind == JsonValueKind.Number ? value.GetInt64() : (object)(value.ValueKind == JsonValueKind.True);
				}
			}
		}

		public static SharedPreferences Get(string name)
		{
			var path = Path.Combine(DeviceHost.DataFolder, "shared_prefs", name + ".json");
			lock (s_all)
			{
				if (!s_all.TryGetValue(path, out var preferences))
					s_all[path] = preferences = new SharedPreferences(path);
				return preferences;
			}
		}

		public bool Contains(string key)
		{
			lock (m_values)
				return m_values.ContainsKey(key);
		}

		private T GetValue<T>(string key, Func<object, T> convert, T defValue)
		{
			lock (m_values)
				return m_values.TryGetValue(key, out var value) ? convert(value) : defValue;
		}

		public string GetString(string key, string defValue) => GetValue(key, x => (string)x, defValue);

		/// <summary>
		/// Android throws ClassCastException when a key is read as another type than it was put
		/// with. Here PutInt stores a long, and GetInt and GetLong both convert any stored number,
		/// so GetLong works on an int key.
		/// </summary>
		public int GetInt(string key, int defValue) => GetValue(key, Convert.ToInt32, defValue);

		public long GetLong(string key, long defValue) => GetValue(key, Convert.ToInt64, defValue);

		public bool GetBoolean(string key, bool defValue) => GetValue(key, x => (bool)x, defValue);

		public ISharedPreferencesEditor Edit() => new Editor(this);

		private void Save(Dictionary<string, object> changes, bool clear)
		{
			lock (m_values)
			{
				if (clear)
					m_values.Clear();
				foreach (var change in changes)
				{
					if (change.Value == null)
						m_values.Remove(change.Key);
					else
						m_values[change.Key] = change.Value;
				}
				Directory.CreateDirectory(Path.GetDirectoryName(m_path));
				File.WriteAllText(m_path, JsonSerializer.Serialize(m_values));
			}
		}

		private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			private readonly SharedPreferences m_owner;
			private readonly Dictionary<string, object> m_changes = new Dictionary<string, object>();
			private bool m_clear;

			public Editor(SharedPreferences owner)
			{
				m_owner = owner;
			}

			private ISharedPreferencesEditor Put(string key, object value)
			{
				m_changes[key] = value;
				return this;
			}

			public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);

			public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, (long)value);

			public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);

			public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);

			public ISharedPreferencesEditor Remove(string key) => Put(key, null);

			public ISharedPreferencesEditor Clear()
			{
				m_clear = true;
				return this;
			}

			/// <summary>
			/// Commit always returns true and writes the file before it returns. Apply calls it
			/// too, so Apply also writes before returning, where Android writes in the background.
			/// Unlike Android's editor, this editor keeps its changes and clear flag after a
			/// commit, so committing it again applies them again.
			/// </summary>
			public bool Commit()
			{
				m_owner.Save(m_changes, m_clear);
				return true;
			}

			public void Apply() => Commit();
		}
	}

	public interface IDialogInterface : IJavaObject
	{
		void Cancel();

		void Dismiss();
	}

	public interface IDialogInterfaceOnClickListener : IJavaObject
	{
		void OnClick(IDialogInterface dialog, int which);
	}

	public enum DialogButtonType
	{
		Neutral = -3,
		Negative = -2,
		Positive = -1,
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which)
		{
			Which = which;
		}

		public int Which { get; }
	}

	public class DialogKeyEventArgs : EventArgs
	{
		public DialogKeyEventArgs(bool handled, Keycode keyCode, KeyEvent e)
		{
			Handled = handled;
			KeyCode = keyCode;
			Event = e;
		}

		public bool Handled { get; set; }

		public Keycode KeyCode { get; }

		public KeyEvent Event { get; }
	}
}
