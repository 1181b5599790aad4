// Stand-in of MvvmCross (stubs/MvvmCross): commands; not the real library.
using System;
using System.Windows.Input;
using MvvmCross.Base;

namespace MvvmCross.Commands
{
	/// <summary>
	/// Only part of the library's command interface: only these three members are declared here.
	/// </summary>
	public interface IMvxCommand : ICommand
	{
		void RaiseCanExecuteChanged();

		void Execute();

		bool CanExecute();
	}

	public abstract class MvxCommandBase
	{
		public event EventHandler CanExecuteChanged;

		/// <summary>Raised on the main thread, like property changes.</summary>
		public void RaiseCanExecuteChanged()
		{
			IMvxMainThreadDispatcher dispatcher = null;
			if (Mvx.IoCProvider != null && Mvx.IoCProvider.TryResolve(out dispatcher))
				dispatcher.RequestMainThreadAction(() => CanExecuteChanged?.Invoke(this, EventArgs.Empty));
			else
				CanExecuteChanged?.Invoke(this, EventArgs.Empty);
		}
	}

	public class MvxCommand : MvxCommandBase, IMvxCommand
	{
		private readonly Action m_execute;
		private readonly Func<bool> m_canExecute;

		public MvxCommand(Action execute, Func<bool> canExecute = null)
		{
			m_execute = execute ?? throw new ArgumentNullException(nameof(execute));
			m_canExecute = canExecute;
		}

		public bool CanExecute()
		{
			return m_canExecute == null || m_canExecute();
		}

		public bool CanExecute(object parameter)
		{
			return CanExecute();
		}

		/// <summary>Runs the action if the command can execute.</summary>
		public void Execute()
		{
			if (CanExecute())
				m_execute();
		}

		public void Execute(object parameter)
		{
			Execute();
		}
	}

	public class MvxCommand<T> : MvxCommandBase, IMvxCommand
	{
		private readonly Action<T> m_execute;
		private readonly Func<T, bool> m_canExecute;

		public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
		{
			m_execute = execute ?? throw new ArgumentNullException(nameof(execute));
			m_canExecute = canExecute;
		}

		public bool CanExecute()
		{
			return CanExecute(null);
		}

		public bool CanExecute(object parameter)
		{
			return m_canExecute == null || m_canExecute(Cast(parameter));
		}

		public void Execute()
		{
			Execute(null);
		}

		public void Execute(object parameter)
		{
			if (CanExecute(parameter))
				m_execute(Cast(parameter));
		}

		private static T Cast(object parameter)
		{
			// A parameter of another type throws InvalidCastException here, whereas the library's
			// generic command first tries to convert the value to T.
			return parameter == null ? default(T) : (T)parameter;
		}
	}
}
