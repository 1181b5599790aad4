namespace Lorvinix.Mobile
{
	using System;
	using System.Threading;
	using System.Threading.Tasks;
	using Libronix.Utility.Logging;

	/// <summary>
	/// This class simplifies the execution of a job that needs to be run repeatedly.
	/// Its main purpose is to encapsulate the details of cancellation so clients can focus
	/// on service intervals.
	/// </summary>
	public abstract class RepeatingJob
	{
		private readonly TimeSpan m_delay;
		private readonly object m_lockObject = new object();
		private CancellationTokenSource m_cancellationTokenSource;

		protected RepeatingJob(TimeSpan delay)
		{
			m_delay = delay;
		}

		/// <summary>
		/// Any job already running is cancelled before a fresh token is issued, so repeated Start
		/// calls leave one loop alive.
		/// </summary>
		public async Task Start()
		{
			var token = await GetCancellationToken();
			// The task is not awaited, so Start returns once the loop is scheduled; failures
			// inside the loop are only logged.
			var runTask = Task.Factory.StartNew(
				() => RunUntilCancelled(token),
				token,
				TaskCreationOptions.LongRunning,
				TaskScheduler.Default);
		}

		/// <summary>
		/// Stop before any Start does nothing; the source is cancelled but kept, and the next Start
		/// replaces it.
		/// </summary>
		public Task Stop()
		{
			return Task.Run(
				() => {
					lock (m_lockObject)
						if (m_cancellationTokenSource != null)
							m_cancellationTokenSource.Cancel();
				});
		}

		protected abstract Task Run(CancellationToken token);

		private Task<CancellationToken> GetCancellationToken()
		{
			return Task.Run(
				() => {
					lock (m_lockObject) {
						if (m_cancellationTokenSource != null)
							m_cancellationTokenSource.Cancel();
						m_cancellationTokenSource = new CancellationTokenSource();
						return m_cancellationTokenSource.Token;
					}
				});
		}

		/// <summary>
		/// Run is awaited before the delay, so the interval counts from the end of one run to the
		/// start of the next.
		/// </summary>
		private async void RunUntilCancelled(CancellationToken token)
		{
			try {
				while (true) {
					await Run(token);

					await Task.Delay(m_delay, token);
				}
			} catch (TaskCanceledException) {
				// Do nothing.
			} catch (Exception x) {
				// Any other exception ends the loop for good; it is logged and the job stays
				// stopped until Start is called again.
				Log.Error("{0}", x);
			}
		}

		private static readonly Logger Log = LogManager.GetLogger(typeof(RepeatingJob).Name);
	}
}
