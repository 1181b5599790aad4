// Stand-in of MvvmCross (stubs/MvvmCross): presenter interface, presentation hints and attributes; not the real library.
using System;
using System.Threading.Tasks;
using MvvmCross.ViewModels;

namespace MvvmCross.Presenters
{
	public interface IMvxViewPresenter
	{
		Task<bool> Show(MvxViewModelRequest request);

		Task<bool> ChangePresentation(MvxPresentationHint hint);

		Task<bool> Close(IMvxViewModel viewModel);
	}

	public abstract class MvxPresentationHint
	{
	}

	/// <summary>Asks the presenter to close the view of a view model.</summary>
	public class MvxClosePresentationHint : MvxPresentationHint
	{
		public MvxClosePresentationHint(IMvxViewModel viewModelToClose)
		{
			ViewModelToClose = viewModelToClose;
		}

		public IMvxViewModel ViewModelToClose { get; }
	}
}

namespace MvvmCross.Presenters.Attributes
{
	[AttributeUsage(AttributeTargets.Class)]
	public abstract class MvxBasePresentationAttribute : Attribute
	{
		public Type ViewModelType { get; set; }

		public Type ViewType { get; set; }
	}
}
