// Stand-in of MvvmCross (stubs/MvvmCross): navigation by view model type, through the view dispatcher; not the real library.
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Navigation
{
	/// <summary>Navigation details handed to the view model loader (always null here).</summary>
	public interface IMvxNavigateEventArgs
	{
	}

	public interface IMvxNavigationService
	{
		Task Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken));

		Task Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken))
			where TViewModel : IMvxViewModel;

		Task Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken))
			where TViewModel : IMvxViewModel<TParameter>;

		Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default(CancellationToken));
	}

	/// <summary>Loads the view model first, then asks the view dispatcher to show it (the view gets the loaded instance).</summary>
	public class MvxNavigationService : IMvxNavigationService
	{
		/// <summary>
		/// The cancellation token is ignored and no navigation events are raised, whereas the
		/// library's service raises WillNavigate and DidNavigate around showing the view.
		/// </summary>
		public async Task Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken))
		{
			var request = new MvxViewModelInstanceRequest(viewModelType) { PresentationValues = presentationBundle?.Data };
			request.ViewModelInstance = Loader.LoadViewModel(request, null);
			await ViewDispatcher.ShowViewModel(request);
		}

		public Task Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken))
			where TViewModel : IMvxViewModel
		{
			return Navigate(typeof(TViewModel), presentationBundle, cancellationToken);
		}

		public async Task Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken))
			where TViewModel : IMvxViewModel<TParameter>
		{
			var request = new MvxViewModelInstanceRequest(typeof(TViewModel)) { PresentationValues = presentationBundle?.Data };
			request.ViewModelInstance = Loader.LoadViewModel(request, param, null, null);
			await ViewDispatcher.ShowViewModel(request);
		}

		public Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default(CancellationToken))
		{
			// This only passes the close hint to the view dispatcher, whereas the library's
			// service also raises WillClose and DidClose.
			return ViewDispatcher.ChangePresentation(new MvxClosePresentationHint(viewModel));
		}

		private static IMvxViewModelLoader Loader => Mvx.IoCProvider.Resolve<IMvxViewModelLoader>();

		private static IMvxViewDispatcher ViewDispatcher => Mvx.IoCProvider.Resolve<IMvxViewDispatcher>();
	}
}
