// Stand-in of MvvmCross (stubs/MvvmCross): constructs view models and runs their start-up lifecycle; not the real library.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Exceptions;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
	public interface IMvxViewModelLoader
	{
		IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null);

		IMvxViewModel<TParameter> LoadViewModel<TParameter>(MvxViewModelRequest request, TParameter param, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs);
	}

	/// <summary>Builds the view model by constructor injection, then calls Prepare (with the parameter for
	/// IMvxViewModel&lt;T&gt;), InitFromBundle (the request's parameters), ReloadFromBundle (saved state, if any),
	/// Initialize and Start. An instance request hands back its instance.</summary>
	public class MvxViewModelLoader : IMvxViewModelLoader
	{
		public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null)
		{
			if (request is MvxViewModelInstanceRequest instanceRequest && instanceRequest.ViewModelInstance != null)
				return instanceRequest.ViewModelInstance;

			var viewModel = Construct(request);
			RunLifecycle(viewModel, request, savedState);
			return viewModel;
		}

		public IMvxViewModel<TParameter> LoadViewModel<TParameter>(MvxViewModelRequest request, TParameter param, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs)
		{
			if (request is MvxViewModelInstanceRequest instanceRequest && instanceRequest.ViewModelInstance != null)
				return (IMvxViewModel<TParameter>)instanceRequest.ViewModelInstance;

			var viewModel = Construct(request) as IMvxViewModel<TParameter>;
			if (viewModel == null)
				throw new MvxException($"{request.ViewModelType} does not take a parameter of type {typeof(TParameter)}");
			viewModel.Prepare(param);
			RunLifecycle(viewModel, request, savedState);
			return viewModel;
		}

		private static IMvxViewModel Construct(MvxViewModelRequest request)
		{
			try
			{
				return (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(request.ViewModelType);
			}
			catch (Exception ex)
			{
				throw new MvxException(ex, $"Failed to construct and initialize ViewModel for type {request.ViewModelType}: {ex.Message}");
			}
		}

		private static void RunLifecycle(IMvxViewModel viewModel, MvxViewModelRequest request, IMvxBundle savedState)
		{
			// This stub runs Prepare, Init, ReloadState, Initialize, Start and ignores the
			// navigation args. MvvmCross runs Init, ReloadState, Start, Prepare, then Initialize,
			// returns early once the navigation args are cancelled, and also calls typed public
			// Init methods.
			viewModel.Prepare();
			viewModel.Init(new MvxBundle(request.ParameterValues ?? new Dictionary<string, string>()));
			if (savedState != null)
				viewModel.ReloadState(savedState);
			viewModel.Initialize().ContinueWith(
				x => MvxFrameworkLog.Instance.Error(x.Exception, $"Initialize of {viewModel.GetType().Name} failed"),
				TaskContinuationOptions.OnlyOnFaulted);
			viewModel.Start();
		}
	}
}
