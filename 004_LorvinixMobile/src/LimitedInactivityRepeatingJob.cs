/*
 * A repeating job that stops its work once the app has been in the background longer than the
 * repeat delay. Lifecycle events record when the app was deactivated, or the constructor starts
 * that clock if the app is already inactive, and activation clears it. Run calls RunCore only
 * while that time is within the delay.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Libronix.Utility;
using Lorvinix.Mobile.Lifecycle;

namespace Lorvinix.Mobile
{
	public abstract class LimitedInactivityRepeatingJob : RepeatingJob
	{
		protected LimitedInactivityRepeatingJob(TimeSpan delay, IApplicationLifecycle applicationLifecycle) : base(delay)
		{
			m_lock = new object();
			m_delay = delay;
			if (!applicationLifecycle.IsActive)
				m_deactivatedTime = DateTime.UtcNow;
			applicationLifecycle.ApplicationDeactivated += (sender, args) =>
			{
				lock (m_lock)
					m_deactivatedTime = DateTime.UtcNow;
			};
			applicationLifecycle.ApplicationActivated += (sender, args) =>
			{
				lock (m_lock)
					m_deactivatedTime = null;
			};
		}

		protected sealed override async Task Run(CancellationToken token)
		{
			DateTime? applicationDeactivatedTime;
			lock (m_lock)
				applicationDeactivatedTime = m_deactivatedTime;
			// E.g. with a 5-minute delay, RunCore still runs if deactivation was 3 minutes ago and
			// is skipped if it was 6 minutes ago.
			if (applicationDeactivatedTime == null || DateTime.UtcNow - applicationDeactivatedTime.Value < m_delay)
				await RunCore(token);
		}

		protected abstract Task RunCore(CancellationToken token);

		readonly object m_lock;
		readonly TimeSpan m_delay;

		DateTime? m_deactivatedTime;
	}
}
