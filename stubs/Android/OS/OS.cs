// Stand-in for Android.OS of Mono.Android (stubs/Android): Bundle, Build, Handler and Looper over the main loop; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Android.OS
{
	/// <summary>A key/value bag with typed getters; missing keys give the type's default.</summary>
	public sealed class Bundle : Java.Lang.Object
	{
		private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

		public Bundle()
		{
		}

		public Bundle(Bundle bundle)
		{
			PutAll(bundle);
		}

		public int Size() => m_values.Count;

		public bool ContainsKey(string key) => m_values.ContainsKey(key);

		public ICollection<string> KeySet() => m_values.Keys.ToList();

		public void Remove(string key) => m_values.Remove(key);

		public void PutAll(Bundle bundle)
		{
			foreach (var pair in bundle.m_values)
				m_values[pair.Key] = pair.Value;
		}

		public Java.Lang.Object Get(string key)
		{
			if (!m_values.TryGetValue(key, out var value) || value == null)
				return null;
			return value as Java.Lang.Object ?? new Java.Lang.Object(value);
		}

		private T GetValue<T>(string key, T defaultValue) => m_values.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;

		public bool GetBoolean(string key) => GetValue(key, false);

		public bool GetBoolean(string key, bool defaultValue) => GetValue(key, defaultValue);

		public int GetInt(string key) => GetValue(key, 0);

		public int GetInt(string key, int defaultValue) => GetValue(key, defaultValue);

		public long GetLong(string key) => GetValue(key, 0L);

		public long GetLong(string key, long defaultValue) => GetValue(key, defaultValue);

		public string GetString(string key) => GetValue<string>(key, null);

		public string GetString(string key, string defaultValue) => GetValue(key, defaultValue);

		public IList<string> GetStringArrayList(string key) => GetValue<IList<string>>(key, null);

		public Bundle GetBundle(string key) => GetValue<Bundle>(key, null);

		public void PutBoolean(string key, bool value) => m_values[key] = value;

		public void PutInt(string key, int value) => m_values[key] = value;

		public void PutLong(string key, long value) => m_values[key] = value;

		public void PutString(string key, string value) => m_values[key] = value;

		public void PutStringArrayList(string key, IList<string> value) => m_values[key] = value?.ToList();

		public void PutBundle(string key, Bundle value) => m_values[key] = value;

		public override string ToString() => "Bundle[{" + string.Join(", ", m_values.Select(x => x.Key + "=" + x.Value)) + "}]";
	}

	public enum BuildVersionCodes
	{
		JellyBean = 16,
		JellyBeanMr1 = 17,
		JellyBeanMr2 = 18,
		Kitkat = 19,
		Lollipop = 21,
		M = 23,
		N = 24,
		O = 26,
		P = 28,
	}

	/// <summary>What the stand-in device says it is.</summary>
	public class Build : Java.Lang.Object
	{
		public static readonly string Brand = "standin";
		public static readonly string Manufacturer = "Stand-in";
		public static readonly string Model = "Stand-in device";

		public class VERSION : Java.Lang.Object
		{
			public static readonly string Release = "9";

			/// <summary>
			/// Fixed at P (28) here, matching Release "9"; a device reports its own level.
			/// </summary>
			public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
		}
	}

	public interface IBinder : IJavaObject
	{
	}

	/// <summary>A thread's message loop; here only the main one exists.</summary>
	public sealed class Looper : Java.Lang.Object
	{
		private Looper()
		{
		}

		public static Looper MainLooper { get; } = new Looper();

		public static Looper MyLooper() => MainLoop.Instance.IsCurrentThread ? MainLooper : null;
	}

	/// <summary>Posts work to the main loop.</summary>
	public class Handler : Java.Lang.Object
	{
		/// <summary>
		/// Works on any thread and posts to the main loop, whereas Android's Handler() binds to the
		/// calling thread's looper and throws where there is none.
		/// </summary>
		public Handler()
		{
		}

		/// <summary>
		/// The looper is ignored, since only the main one exists here.
		/// </summary>
		public Handler(Looper looper)
		{
		}

		/// <summary>
		/// Always true here; Android returns false when the looper is quitting.
		/// </summary>
		public bool Post(Action action)
		{
			MainLoop.Instance.Post(action, 0, action);
			return true;
		}

		public bool Post(Java.Lang.IRunnable runnable)
		{
			MainLoop.Instance.Post(runnable.Run, 0, runnable);
			return true;
		}

		public bool PostDelayed(Action action, long delayMillis)
		{
			MainLoop.Instance.Post(action, delayMillis, action);
			return true;
		}

		public bool PostDelayed(Java.Lang.IRunnable runnable, long delayMillis)
		{
			MainLoop.Instance.Post(runnable.Run, delayMillis, runnable);
			return true;
		}

		public void RemoveCallbacks(Action action) => MainLoop.Instance.Remove(action);

		public void RemoveCallbacks(Java.Lang.IRunnable runnable) => MainLoop.Instance.Remove(runnable);
	}
}
