// Stand-in of MvvmCross (stubs/MvvmCross): the app lifetime as seen from its activities, and the view model caches; not the real library.
using System;
using Android.App;
using Android.OS;
using MvvmCross.Core;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views
{
	/// <summary>Told of every activity's lifecycle steps; subclasses raise LifetimeChanged with FireLifetimeChange.</summary>
	public class MvxAndroidLifetimeMonitor : IMvxLifetime
	{
		public event EventHandler<MvxLifetimeEventArgs> LifetimeChanged;

		public virtual void OnCreate(Activity activity, Bundle savedInstanceState)
		{
		}

		public virtual void OnStart(Activity activity)
		{
		}

		public virtual void OnResume(Activity activity)
		{
		}

		public virtual void OnPause(Activity activity)
		{
		}

		public virtual void OnStop(Activity activity)
		{
		}

		public virtual void OnDestroy(Activity activity)
		{
		}

		protected void FireLifetimeChange(MvxLifetimeEvent which)
		{
			LifetimeChanged?.Invoke(this, new MvxLifetimeEventArgs(which));
		}
	}

	/// <summary>Keeps a view model across an activity's recreation (implemented by the app).</summary>
	public interface IMvxSingleViewModelCache
	{
		void Cache(IMvxViewModel toCache, Bundle bundle);

		IMvxViewModel GetAndClear(Bundle bundle);
	}

	/// <summary>Keeps fragments' view models across their recreation, by tag (implemented by the app).</summary>
	public interface IMvxMultipleViewModelCache
	{
		void Cache(IMvxViewModel toCache, string viewModelTag = "singleInstanceCache");

		IMvxViewModel GetAndClear(Type viewModelType, string viewModelTag = "singleInstanceCache");

		T GetAndClear<T>(string viewModelTag = "singleInstanceCache")
			where T : IMvxViewModel;
	}

	public interface IMvxSavedStateConverter
	{
		IMvxBundle Read(Bundle bundle);

		void Write(Bundle bundle, IMvxBundle savedState);
	}

	/// <summary>Keeps a view model's saved state as strings in a "MvxSaveState" bundle inside the Android bundle.</summary>
	public class MvxSavedStateConverter : IMvxSavedStateConverter
	{
		private const string c_key = "MvxSaveState";

		public IMvxBundle Read(Bundle bundle)
		{
			var saved = bundle?.GetBundle(c_key);
			if (saved == null)
				return null;
			var result = new MvxBundle();
			foreach (var key in saved.KeySet())
				result.Data[key] = saved.GetString(key);
			return result;
		}

		public void Write(Bundle bundle, IMvxBundle savedState)
		{
			if (savedState == null || savedState.Data.Count == 0)
				return;
			var saved = new Bundle();
			foreach (var pair in savedState.Data)
				saved.PutString(pair.Key, pair.Value);
			bundle.PutBundle(c_key, saved);
		}
	}
}
