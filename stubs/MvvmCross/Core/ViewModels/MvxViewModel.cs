// Stand-in of MvvmCross (stubs/MvvmCross): view models and their lifecycle; not the real library.
using System;
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
	public interface IMvxViewModel
	{
		void ViewCreated();

		void ViewAppearing();

		void ViewAppeared();

		void ViewDisappearing();

		void ViewDisappeared();

		void ViewDestroyed(bool viewFinishing = true);

		void Init(IMvxBundle parameters);

		void ReloadState(IMvxBundle state);

		void SaveState(IMvxBundle state);

		void Prepare();

		Task Initialize();

		void Start();
	}

	public interface IMvxViewModel<TParameter> : IMvxViewModel
	{
		void Prepare(TParameter parameter);
	}

	public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
	{
		public virtual void ViewCreated()
		{
		}

		public virtual void ViewAppearing()
		{
		}

		public virtual void ViewAppeared()
		{
		}

		public virtual void ViewDisappearing()
		{
		}

		public virtual void ViewDisappeared()
		{
		}

		public virtual void ViewDestroyed(bool viewFinishing = true)
		{
		}

		public void Init(IMvxBundle parameters)
		{
			InitFromBundle(parameters);
		}

		public void ReloadState(IMvxBundle state)
		{
			ReloadFromBundle(state);
		}

		public void SaveState(IMvxBundle state)
		{
			SaveStateToBundle(state);
		}

		public virtual void Prepare()
		{
		}

		public virtual Task Initialize()
		{
			return Task.CompletedTask;
		}

		public virtual void Start()
		{
		}

		protected virtual void InitFromBundle(IMvxBundle parameters)
		{
		}

		protected virtual void ReloadFromBundle(IMvxBundle state)
		{
		}

		protected virtual void SaveStateToBundle(IMvxBundle bundle)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class MvxViewForAttribute : Attribute
	{
		public MvxViewForAttribute(Type viewModel)
		{
			ViewModel = viewModel;
		}

		public Type ViewModel { get; }
	}
}
