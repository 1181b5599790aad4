/*
 * Resolves MvvmCross's view dispatcher or view model loader from the IoC container and builds a
 * request for a view model type, either to show it or to create it directly without navigation.
 * The generic overloads funnel into the Type-based ones and cast the result.
 */
namespace Lorvinix.Mobile.ViewModels.Util
{
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using MvvmCross;
	using MvvmCross.ViewModels;
	using MvvmCross.Views;

	public static class MvxViewModelUtility
	{
		public static Task<bool> ShowViewModel<T>(IMvxBundle bundle, IMvxBundle presentationBundle)
		{
			IMvxViewDispatcher viewDispatcher = Mvx.IoCProvider.Resolve<IMvxViewDispatcher>();
			// Both bundles go on the request unchanged, and the returned task is the dispatcher's.
			return viewDispatcher.ShowViewModel(new MvxViewModelRequest(typeof(T), bundle, presentationBundle));
		}

		public static T LoadViewModel<T>(IDictionary<string, string> args = null, IMvxBundle savedState = null)
			where T : IMvxViewModel
		{
			// The cast relies on the loader returning an instance of T.
			return (T)LoadViewModel(typeof(T), args, savedState);
		}

		public static IMvxViewModel LoadViewModel(Type viewModelType, IDictionary<string, string> args = null, IMvxBundle savedState = null)
		{
			IMvxViewModelLoader viewModelLoader = Mvx.IoCProvider.Resolve<IMvxViewModelLoader>();
			// Arguments travel as the request's ParameterValues string dictionary, and null means
			// no arguments.
			var request = new MvxViewModelRequest(viewModelType, null, null) { ParameterValues = args };
			return viewModelLoader.LoadViewModel(request, savedState, null);
		}

		public static IMvxViewModel<TParams> LoadViewModel<TParams>(Type viewModelType, TParams parameters, IMvxBundle savedState = null)
		{
			IMvxViewModelLoader viewModelLoader = Mvx.IoCProvider.Resolve<IMvxViewModelLoader>();
			var request = new MvxViewModelRequest(viewModelType, null, null);
			// Passes the parameters as a typed object to the loader's parameterised overload. The
			// cast throws InvalidCastException if the loaded view model does not implement
			// IMvxViewModel<TParams>.
			return (IMvxViewModel<TParams>)viewModelLoader.LoadViewModel(request, parameters, savedState, null);
		}

		public static TViewModel LoadViewModel<TViewModel, TParams>(TParams parameters, IMvxBundle savedState = null)
		{
			// TViewModel has no constraint, so a mismatched type argument fails only at this cast.
			return (TViewModel)LoadViewModel<TParams>(typeof(TViewModel), parameters, savedState);
		}
	}
}
