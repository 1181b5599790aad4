/*
 * Lets callers run code only while a counter is zero. WhenZero waits on the monitor and runs its
 * callback with the lock held, so no Increment can happen during it. Each Decrement and Clear
 * wakes all waiters, which then recheck the count. Decrementing at zero throws
 * InvalidOperationException instead of wrapping the unsigned count.
 */
using System;
using System.Threading;

namespace Lorvinix.Mobile.Threading
{
	public sealed class CounterCondition
	{
		private readonly object m_monitorObj = new object();
		private uint m_count;

		public uint Count
		{
			get { lock (m_monitorObj) return m_count; }
		}

		public void WhenZero(Action action)
		{
			lock (m_monitorObj)
			{
				while (m_count != 0)
					Monitor.Wait(m_monitorObj);
				action();
			}
		}

		public T WhenZero<T>(Func<T> func)
		{
			lock (m_monitorObj)
			{
				while (m_count != 0)
					Monitor.Wait(m_monitorObj);
				return func();
			}
		}

		public void Increment()
		{
			lock (m_monitorObj)
				m_count += 1;
		}

		public void Decrement()
		{
			lock (m_monitorObj)
			{
				if (m_count == 0)
					throw new InvalidOperationException();
				m_count -= 1;
				Monitor.PulseAll(m_monitorObj);
			}
		}

		public void Clear()
		{
			lock (m_monitorObj)
			{
				m_count = 0;
				Monitor.PulseAll(m_monitorObj);
			}
		}
	}
}
