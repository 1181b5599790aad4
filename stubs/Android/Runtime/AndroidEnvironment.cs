// Stand-in for Mono.Android's AndroidEnvironment (stubs/Android): an error no code caught on the main thread is raised here, where a crash reporter hooks in; not the real library.
using System;

namespace Android.Runtime
{
	public static class AndroidEnvironment
	{
		/// <summary>Raised with each exception that no code caught on the main thread.</summary>
		public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

		internal static void RaiseUnhandled(Exception exception)
		{
			UnhandledExceptionRaiser?.Invoke(null, new RaiseThrowableEventArgs(exception));
		}
	}

	public class RaiseThrowableEventArgs : EventArgs
	{
		public RaiseThrowableEventArgs(Exception exception)
		{
			Exception = exception;
		}

		public Exception Exception { get; }

		public bool Handled { get; set; }
	}
}
