// Stand-in of MvvmCross (stubs/MvvmCross): what every Mvx activity and fragment does to get, keep and release its view model; not the real library.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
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

		/// <summary>After the activity's base OnCreate: sets up MvvmCross and gives the activity its view model.</summary>
		public static void OnActivityCreate(IMvxAndroidView view, Activity activity, Bundle savedInstanceState)
		{
			EnsureSetupInitialized(activity);
			if (view.ViewModel != null)
				return;
			IMvxViewModel viewModel = null;
			if (savedInstanceState != null && Mvx.IoCProvider.TryResolve(out IMvxSingleViewModelCache cache))
				viewModel = cache.GetAndClear(savedInstanceState);
			viewModel = viewModel ?? LoadViewModel(activity.Intent?.Extras, activity.GetType(), savedInstanceState);
			if (viewModel != null)
			{
				view.ViewModel = viewModel;
				viewModel.ViewCreated();
			}
		}

		public static void OnActivitySaveInstanceState(IMvxAndroidView view, Bundle outState)
		{
			var viewModel = view.ViewModel;
			if (viewModel == null)
				return;
			var state = new MvxBundle();
			viewModel.SaveState(state);
			Mvx.IoCProvider.Resolve<IMvxSavedStateConverter>().Write(outState, state);
			if (Mvx.IoCProvider.TryResolve(out IMvxSingleViewModelCache cache))
				cache.Cache(viewModel, outState);
		}

		/// <summary>At the start of the fragment's OnCreate: sets up MvvmCross and, unless it has one, gives the
		/// fragment the view model its arguments hand over.</summary>
		public static void OnFragmentCreate(IMvxView view, global::Android.Support.V4.App.Fragment fragment, Bundle savedInstanceState)
		{
			EnsureSetupInitialized(fragment.Activity);
			if (view.ViewModel != null || fragment.Arguments == null)
				return;
			var viewModel = LoadViewModel(fragment.Arguments, null, savedInstanceState);
			if (viewModel != null)
			{
				view.ViewModel = viewModel;
				viewModel.ViewCreated();
			}
		}

		public static void OnDestroy(IMvxBindingContextOwner owner, IMvxViewModel viewModel, bool finishing)
		{
			viewModel?.ViewDestroyed(finishing);
			owner.BindingContext?.ClearAllBindings();
		}
	}
}
