// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using System.Threading;

namespace Libronix.Utility
{
	/// <summary>
	/// Runs an action when disposed (once).
	/// </summary>
	public sealed class Scope : IDisposable
	{
		public static Scope Create(Action dispose)
		{
			return new Scope(dispose);
		}

		public void Dispose()
		{
			Interlocked.Exchange(ref m_dispose, null)?.Invoke();
		}

		private Scope(Action dispose)
		{
			m_dispose = dispose;
		}

		private Action m_dispose;
	}
}
