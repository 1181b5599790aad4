/*
 * Debounces an action. Each CallSoon restarts the delay, so the action runs on the given scheduler
 * once the calls stop for a full interval. A non-null cancellation token source marks a pending
 * call. CallNow, CallNowIfPending and Cancel clear it under the lock, and the action itself runs
 * outside the lock.
 */
using Libronix.Utility;
using Libronix.Utility.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lorvinix.Mobile
{
	public sealed class DelayedTaskCaller
	{
		public DelayedTaskCaller(TimeSpan tsInterval, Action fn, TaskScheduler scheduler)
		{
			if (fn == null)
				throw new ArgumentNullException(nameof(fn));
			m_lock = new object();
			// Truncates to whole milliseconds, e.g. 1.9 ms becomes 1.
			m_intervalMilliseconds = (int) tsInterval.TotalMilliseconds;
			m_fn = fn;
			m_scheduler = scheduler;
		}

		public bool IsPending => m_cancellationTokenSource != null;

		public void CallNow()
		{
			Cancel();
			m_fn();
		}

		public void CallNowIfPending()
		{
			bool fCanceled;
			lock (m_lock)
			{
				// Taking and clearing the source in one locked step means a concurrent caller
				// finds nothing pending, so two callers cannot both run the same pending call.
				fCanceled = m_cancellationTokenSource != null;
				if (fCanceled)
					m_cancellationTokenSource = null;
			}
			// Runs the action outside the lock so CallSoon and Cancel on other threads are not
			// blocked while it executes.
			if (fCanceled)
				m_fn();
		}

		public void CallSoon()
		{
			lock (m_lock)
			{
				// Cancelling the previous delay stops its continuation, which only runs on
				// RanToCompletion and not once its token is cancelled, even if already queued.
				m_cancellationTokenSource?.Cancel();
				m_cancellationTokenSource = new CancellationTokenSource();
				Task.Delay(m_intervalMilliseconds, m_cancellationTokenSource.Token).ContinueWith(task =>
				{
					try
					{
						CallNowIfPending();
					}
					catch (Exception ex)
					{
						LogManager.GetLogger(nameof(DelayedTaskCaller)).Error("Exception in task: {0}", ex);
						throw;
					}
				}, m_cancellationTokenSource.Token, TaskContinuationOptions.OnlyOnRanToCompletion | TaskContinuationOptions.ExecuteSynchronously, m_scheduler);
			}
		}

		public void Cancel()
		{
			lock (m_lock)
			{
				if (m_cancellationTokenSource != null)
				{
					m_cancellationTokenSource.Cancel();
					m_cancellationTokenSource = null;
				}
			}
		}

		private CancellationTokenSource m_cancellationTokenSource;
		private readonly Action m_fn;
		private readonly TaskScheduler m_scheduler;
		private readonly int m_intervalMilliseconds;
		private readonly object m_lock;
	}
}
