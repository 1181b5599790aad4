// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using System.Diagnostics;

namespace Libronix.Utility.Logging
{
	public static class LogUtility
	{
		/// <summary>
		/// Logs "message took N ms" at Debug when the returned object is disposed.
		/// </summary>
		public static IDisposable TimedDebug(Logger log, string message, params object[] args)
		{
			var stopwatch = Stopwatch.StartNew();
			return Scope.Create(() => log.Debug("{0} took {1} ms", LogManager.Format(message, args), stopwatch.ElapsedMilliseconds));
		}
	}
}
