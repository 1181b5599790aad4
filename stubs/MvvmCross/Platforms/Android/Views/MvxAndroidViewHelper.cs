// Stand-in of MvvmCross (stubs/MvvmCross): what every Mvx activity and fragment does to get, keep and release its view model at each lifecycle step; not the real library.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Views
{
	public interface IMvxAndroidView : IMvxView, IMvxBindingContextOwner
	{
	}

	internal static class MvxAndroidViewHelper
	{
		/// <summary>Intent extra / fragment argument with the request as text.</summary>
		public const string RequestKey = "__mvxViewModelRequest";

		/// <summary>Intent extra / fragment argument with the key of an already loaded view model.</summary>
		public const string InstanceKey = "__mvxViewModelInstance";

		private static readonly Dictionary<int, IMvxViewModel> s_handedOver = new Dictionary<int, IMvxViewModel>();
		private static int s_nextKey;

		public static void EnsureSetupInitialized(Context context)
		{
			MvxAndroidSetupSingleton.EnsureSingletonAvailable(context ?? Application.Context).EnsureInitialized();
		}

		/// <summary>Puts the request (and the key of its loaded view model, if any) into a bundle for the view to read.</summary>
		public static Bundle ToBundle(MvxViewModelRequest request)
		{
			var bundle = new Bundle();
			bundle.PutString(RequestKey, Mvx.IoCProvider.Resolve<IMvxNavigationSerializer>().Serializer.SerializeObject(request));
			if (request is MvxViewModelInstanceRequest instanceRequest && instanceRequest.ViewModelInstance != null)
			{
				lock (s_handedOver)
				{
					var key = ++s_nextKey;
					s_handedOver[key] = instanceRequest.ViewModelInstance;
					bundle.PutInt(InstanceKey, key);
				}
			}
			return bundle;
		}

		/// <summary>The view model the bundle hands over: the loaded one, else one loaded from its request;
		/// else, if the view type has a view model, a new one of that type; else null.</summary>
		public static IMvxViewModel LoadViewModel(Bundle bundle, Type viewType, Bundle savedInstanceState)
		{
			var key = bundle?.GetInt(InstanceKey) ?? 0;
			if (key != 0)
			{
				lock (s_handedOver)
				{
					if (s_handedOver.Remove(key, out var handedOver))
						return handedOver;
				}
			}

			MvxViewModelRequest request;
			var text = bundle?.GetString(RequestKey);
			if (text != null)
			{
				request = Mvx.IoCProvider.Resolve<IMvxNavigationSerializer>().Serializer.DeserializeObject<MvxViewModelRequest>(text);
			}
			else
			{
				var viewModelType = viewType == null ? null : Mvx.IoCProvider.Resolve<IMvxViewModelTypeFinder>().FindTypeOrNull(viewType);
				if (viewModelType == null)
					return null;
				request = new MvxViewModelRequest(viewModelType);
			}

			var savedState = savedInstanceState == null ? null : Mvx.IoCProvider.Resolve<IMvxSavedStateConverter>().Read(savedInstanceState);
			return Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(request, savedState);
		}

		// The lifecycle steps of every Mvx activity and fragment. They derive from different Android classes, so each
		// override hands its base method here, and the getter of its event if it raises one (read when raised, so a
		// listener added meanwhile is told): the order of each step is written once.

		/// <summary>Inflates the layout and binds its MvxBind attributes to the view model.</summary>
		public static void SetContentView<TActivity>(TActivity activity, int layoutResID, Action<int> baseSetContentView)
			where TActivity : Activity, IMvxAndroidView
		{
			baseSetContentView(layoutResID);
			var content = (ViewGroup)activity.FindViewById(global::Android.Resource.Id.Content);
			for (var index = 0; index < content.ChildCount; index++)
				MvxAndroidBindingInflater.BindLayoutViews(activity, content.GetChildAt(index));
		}

		/// <summary>After the activity's base OnCreate: sets up MvvmCross and gives the activity its view model.</summary>
		public static void OnActivityCreate<TActivity>(TActivity activity, Bundle savedInstanceState, Action<Bundle> baseOnCreate, Func<EventHandler<MvxValueEventArgs<Bundle>>> created)
			where TActivity : Activity, IMvxAndroidView
		{
			baseOnCreate(savedInstanceState);
			EnsureSetupInitialized(activity);
			if (activity.ViewModel == null)
			{
				IMvxViewModel viewModel = null;
				if (savedInstanceState != null && Mvx.IoCProvider.TryResolve(out IMvxSingleViewModelCache cache))
					viewModel = cache.GetAndClear(savedInstanceState);
				viewModel = viewModel ?? LoadViewModel(activity.Intent?.Extras, activity.GetType(), savedInstanceState);
				if (viewModel != null)
				{
					activity.ViewModel = viewModel;
					viewModel.ViewCreated();
				}
			}
			Raise(created, activity, savedInstanceState);
		}

		/// <summary>Before the fragment's base OnCreate: sets up MvvmCross and, unless it has one, gives the fragment the
		/// view model its arguments hand over.</summary>
		public static void OnFragmentCreate<TFragment>(TFragment fragment, Bundle savedInstanceState, Action<Bundle> baseOnCreate, Func<EventHandler<MvxValueEventArgs<Bundle>>> created = null)
			where TFragment : global::Android.Support.V4.App.Fragment, IMvxView
		{
			EnsureSetupInitialized(fragment.Activity);
			if (fragment.ViewModel == null && fragment.Arguments != null)
			{
				var viewModel = LoadViewModel(fragment.Arguments, null, savedInstanceState);
				if (viewModel != null)
				{
					fragment.ViewModel = viewModel;
					viewModel.ViewCreated();
				}
			}
			baseOnCreate(savedInstanceState);
			Raise(created, fragment, savedInstanceState);
		}

		public static void OnStart(IMvxView view, Action baseOnStart, Func<EventHandler> started = null)
		{
			baseOnStart();
			Raise(started, view);
			view.ViewModel?.ViewAppearing();
		}

		public static void OnResume(IMvxView view, Action baseOnResume, Func<EventHandler> resumed = null)
		{
			baseOnResume();
			Raise(resumed, view);
			view.ViewModel?.ViewAppeared();
		}

		public static void OnPause(IMvxView view, Action baseOnPause, Func<EventHandler> paused = null)
		{
			view.ViewModel?.ViewDisappearing();
			Raise(paused, view);
			baseOnPause();
		}

		public static void OnStop(IMvxView view, Action baseOnStop, Func<EventHandler> stopped = null)
		{
			view.ViewModel?.ViewDisappeared();
			Raise(stopped, view);
			baseOnStop();
		}

		/// <summary>Tells the view model its view is destroyed (finishing, for an activity, only if it finishes) and clears the bindings.</summary>
		public static void OnDestroy<TView>(TView view, Action baseOnDestroy, Func<EventHandler> destroyed = null)
			where TView : IMvxView, IMvxBindingContextOwner
		{
			Raise(destroyed, view);
			view.ViewModel?.ViewDestroyed((view as Activity)?.IsFinishing ?? true);
			view.BindingContext?.ClearAllBindings();
			baseOnDestroy();
		}

		/// <summary>Saves the view model's state in the bundle and caches the view model.</summary>
		public static void OnActivitySaveInstanceState(IMvxAndroidView view, Bundle outState, Action<Bundle> baseOnSaveInstanceState, Func<EventHandler<MvxValueEventArgs<Bundle>>> saving)
		{
			var viewModel = view.ViewModel;
			if (viewModel != null)
			{
				var state = new MvxBundle();
				viewModel.SaveState(state);
				Mvx.IoCProvider.Resolve<IMvxSavedStateConverter>().Write(outState, state);
				if (Mvx.IoCProvider.TryResolve(out IMvxSingleViewModelCache cache))
					cache.Cache(viewModel, outState);
			}
			Raise(saving, view, outState);
			baseOnSaveInstanceState(outState);
		}

		private static void Raise(Func<EventHandler> listeners, object sender) => listeners?.Invoke()?.Invoke(sender, EventArgs.Empty);

		private static void Raise(Func<EventHandler<MvxValueEventArgs<Bundle>>> listeners, object sender, Bundle bundle) => listeners?.Invoke()?.Invoke(sender, new MvxValueEventArgs<Bundle>(bundle));
	}
}
