/*
 * Lets callers run code only while a flag is clear. WhenNotSet waits on the monitor until Clear
 * resets the flag and wakes all waiters, then runs the callback while still holding the lock. Set
 * and Clear therefore wait until that callback finishes.
 */
using System;

namespace Lorvinix.Mobile.Threading
{
	public sealed class BooleanCondition
	{
		private readonly object m_monitorObj = new object();
		private bool m_isSet;

		public bool IsSet
		{
			get { lock (m_monitorObj) return m_isSet; }
		}

		public void WhenNotSet(Action action)
		{
			lock (m_monitorObj)
			{
				while (m_isSet)
					System.Threading.Monitor.Wait(m_monitorObj);
				action();
			}
		}

		public T WhenNotSet<T>(Func<T> func)
		{
			lock (m_monitorObj)
			{
				while (m_isSet)
					System.Threading.Monitor.Wait(m_monitorObj);
				return func();
			}
		}

		/// <summary>
		/// Set wakes no one, because waiters only wait for the flag to clear.
		/// </summary>
		public void Set()
		{
			lock (m_monitorObj)
				m_isSet = true;
		}

		public void Clear()
		{
			lock (m_monitorObj)
			{
				m_isSet = false;
				System.Threading.Monitor.PulseAll(m_monitorObj);
			}
		}
	}
}
