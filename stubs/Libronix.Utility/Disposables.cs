// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Libronix.Utility
{
	/// <summary>
	/// Disposes the objects added to it, the last first, when it is disposed.
	/// </summary>
	public sealed class Disposables : IDisposable, IEnumerable<IDisposable>
	{
		public void Add(IDisposable disposable)
		{
			lock (m_items)
				m_items.Add(disposable);
		}

		public void Dispose()
		{
			IDisposable[] items;
			lock (m_items)
			{
				items = m_items.ToArray();
				m_items.Clear();
			}
			for (int index = items.Length - 1; index >= 0; index--)
				items[index]?.Dispose();
		}

		public IEnumerator<IDisposable> GetEnumerator()
		{
			lock (m_items)
				return m_items.ToList().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		private readonly List<IDisposable> m_items = new List<IDisposable>();
	}

	public static class DisposableUtility
	{
		/// <summary>
		/// Disposes the object, if any, and clears the variable.
		/// </summary>
		public static void Dispose<T>(ref T disposable)
			where T : class, IDisposable
		{
			var value = disposable;
			disposable = null;
			value?.Dispose();
		}
	}
}
