// Stand-in of MvvmCross (stubs/MvvmCross): running actions on the main (UI) thread; not the real library.
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Logging;

namespace MvvmCross.Base
{
	public interface IMvxMainThreadDispatcher
	{
		bool RequestMainThreadAction(Action action, bool maskExceptions = true);
	}

	public interface IMvxMainThreadAsyncDispatcher
	{
		Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true);

		Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true);
	}

	/// <summary>Runs actions inline on the main thread and posts them to its SynchronizationContext from
	/// other threads. With no context every action runs inline.</summary>
	public class MvxMainThreadDispatcher : IMvxMainThreadDispatcher, IMvxMainThreadAsyncDispatcher
	{
		private readonly SynchronizationContext m_context;

		public MvxMainThreadDispatcher(SynchronizationContext mainThreadContext)
		{
			m_context = mainThreadContext;
		}

		public virtual bool IsOnMainThread => m_context == null || SynchronizationContext.Current == m_context;

		public bool RequestMainThreadAction(Action action, bool maskExceptions = true)
		{
			if (IsOnMainThread)
				Run(action, maskExceptions);
			else
				m_context.Post(_ => Run(action, maskExceptions), null);
			return true;
		}

		public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true)
		{
			return ExecuteOnMainThreadAsync(
				() =>
				{
					action();
					return Task.CompletedTask;
				},
				maskExceptions);
		}

		public Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true)
		{
			async Task RunAsync()
			{
				try
				{
					await action();
				}
				catch (Exception ex) when (maskExceptions)
				{
					MvxFrameworkLog.Instance.Error(ex, "Exception masked on the main thread");
				}
			}

			var started = new TaskCompletionSource<Task>();
			RequestMainThreadAction(() => started.SetResult(RunAsync()), false);
			return started.Task.Unwrap();
		}

		private static void Run(Action action, bool maskExceptions)
		{
			try
			{
				action();
			}
			catch (Exception ex) when (maskExceptions)
			{
				MvxFrameworkLog.Instance.Error(ex, "Exception masked on the main thread");
			}
		}
	}

	public abstract class MvxMainThreadDispatchingObject
	{
		protected IMvxMainThreadAsyncDispatcher AsyncDispatcher => Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>();

		/// <summary>Runs the action on the main thread, or inline while no dispatcher is registered.</summary>
		protected Task InvokeOnMainThreadAsync(Action action)
		{
			IMvxMainThreadAsyncDispatcher dispatcher = null;
			if (Mvx.IoCProvider != null && Mvx.IoCProvider.TryResolve(out dispatcher))
				return dispatcher.ExecuteOnMainThreadAsync(action);
			action();
			return Task.CompletedTask;
		}
	}
}
