namespace Lorvinix.Mobile.ViewModels
{
	using System;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.Threading;
	using System.Threading.Tasks;
	using Libronix.Utility;
	using MvvmCross;
	using MvvmCross.Navigation;
	using MvvmCross.ViewModels;

	/// <summary>
	/// Base of the app's view models: change-notifying property setters, navigation, counted
	/// working scopes, and the suspend and resume hooks that the views call.
	/// </summary>
	public abstract class ViewModelBase : MvxViewModel
	{
		protected ViewModelBase()
		{
		}

		/// <summary>
		/// True while any scope from StartWorking is open.
		/// </summary>
		public bool IsWorking
		{
			get { return m_workingCount != 0; }
		}

		/// <summary>
		/// True while any scope from StartNetworkWorking is open.
		/// </summary>
		public bool IsNetworkWorking
		{
			get { return m_networkWorkingCount != 0; }
		}

		/// <summary>
		/// Called when the view stops; the default does nothing.
		/// </summary>
		public virtual void Suspend()
		{
		}

		/// <summary>
		/// Called when the view starts again after a Suspend; the default does nothing.
		/// </summary>
		public virtual void Resume()
		{
		}

		protected IMvxNavigationService NavigationService
		{
			get { return m_navigationService ?? (m_navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>()); }
		}

		protected Task<bool> Close(IMvxViewModel viewModel)
		{
			return NavigationService.Close(viewModel);
		}

		/// <summary>
		/// Stores the value and raises PropertyChanged; returns false, doing nothing, when the value is unchanged.
		/// </summary>
		protected bool SetPropertyField<T>(string propertyName, T value, ref T field)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
				return false;

			field = value;
			RaisePropertyChanged(propertyName);
			return true;
		}

		protected bool SetPropertyField<T>(Expression<Func<T>> property, T value, ref T field)
		{
			return SetPropertyField(((MemberExpression) property.Body).Member.Name, value, ref field);
		}

		/// <summary>
		/// IsWorking stays true until every returned scope is disposed.
		/// </summary>
		protected IDisposable StartWorking()
		{
			if (Interlocked.Increment(ref m_workingCount) == 1)
				RaisePropertyChanged(nameof(IsWorking));

			return Scope.Create(() =>
			{
				if (Interlocked.Decrement(ref m_workingCount) == 0)
					RaisePropertyChanged(nameof(IsWorking));
			});
		}

		/// <summary>
		/// IsNetworkWorking stays true until every returned scope is disposed.
		/// </summary>
		protected IDisposable StartNetworkWorking()
		{
			if (Interlocked.Increment(ref m_networkWorkingCount) == 1)
				RaisePropertyChanged(nameof(IsNetworkWorking));

			return Scope.Create(() =>
			{
				if (Interlocked.Decrement(ref m_networkWorkingCount) == 0)
					RaisePropertyChanged(nameof(IsNetworkWorking));
			});
		}

		private IMvxNavigationService m_navigationService;
		private int m_workingCount;
		private int m_networkWorkingCount;
	}

	/// <summary>
	/// A view model that navigation hands a parameter object, through Prepare, before Start.
	/// </summary>
	public abstract class ViewModelBase<TParams> : ViewModelBase, IMvxViewModel<TParams>
	{
		public abstract void Prepare(TParams parameter);
	}
}
