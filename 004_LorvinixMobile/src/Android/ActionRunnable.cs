/*
 * Adapts a parameterless delegate to Java's IRunnable, so Run calls it on whichever thread runs
 * it.
 */
using System;
using Java.Lang;

namespace Lorvinix.Mobile.Android
{
	public sealed class ActionRunnable : Java.Lang.Object, IRunnable
	{
		private readonly Action m_fn;

		public ActionRunnable(Action fn)
		{
			m_fn = fn;
		}

		public void Run()
		{
			m_fn();
		}
	}
}
