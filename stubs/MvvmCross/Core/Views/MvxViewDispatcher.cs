// Stand-in of MvvmCross (stubs/MvvmCross): views, the view lookup and the view dispatcher; not the real library.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Exceptions;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Views
{
	public interface IMvxView
	{
		IMvxViewModel ViewModel { get; set; }
	}

	public interface IMvxViewDispatcher : IMvxMainThreadDispatcher, IMvxMainThreadAsyncDispatcher
	{
		Task<bool> ShowViewModel(MvxViewModelRequest request);

		Task<bool> ChangePresentation(MvxPresentationHint hint);
	}

	/// <summary>Hands requests and hints to the presenter on the main thread; failures are logged and give false.</summary>
	public class MvxViewDispatcher : MvxMainThreadDispatcher, IMvxViewDispatcher
	{
		private readonly IMvxViewPresenter m_presenter;

		public MvxViewDispatcher(SynchronizationContext mainThreadContext, IMvxViewPresenter presenter)
			: base(mainThreadContext)
		{
			m_presenter = presenter;
		}

		public Task<bool> ShowViewModel(MvxViewModelRequest request)
		{
			return OnMainThread(() => m_presenter.Show(request));
		}

		public Task<bool> ChangePresentation(MvxPresentationHint hint)
		{
			return OnMainThread(() => m_presenter.ChangePresentation(hint));
		}

		private async Task<bool> OnMainThread(Func<Task<bool>> action)
		{
			var result = false;
			await ExecuteOnMainThreadAsync(async () => result = await action());
			return result;
		}
	}

	public interface IMvxViewsContainer
	{
		void AddAll(IDictionary<Type, Type> viewModelViewLookup);

		Type GetViewType(Type viewModelType);
	}

	public class MvxViewsContainer : IMvxViewsContainer
	{
		private readonly Dictionary<Type, Type> m_viewTypes = new Dictionary<Type, Type>();

		public void AddAll(IDictionary<Type, Type> viewModelViewLookup)
		{
			lock (m_viewTypes)
			{
				foreach (var pair in viewModelViewLookup)
					m_viewTypes[pair.Key] = pair.Value;
			}
		}

		public Type GetViewType(Type viewModelType)
		{
			lock (m_viewTypes)
			{
				if (viewModelType != null && m_viewTypes.TryGetValue(viewModelType, out var viewType))
					return viewType;
			}
			// Only the registered table is searched here. MvvmCross then asks its added view
			// finders about an unlisted view model type, and when none knows it, throws
			// KeyNotFoundException rather than MvxException.
			throw new MvxException($"Could not find view for {viewModelType}");
		}
	}
}
