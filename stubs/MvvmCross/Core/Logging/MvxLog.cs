// Stand-in of MvvmCross (stubs/MvvmCross): logging, written to standard error; not the real library.
using System;

namespace MvvmCross.Logging
{
	public enum MvxLogLevel
	{
		Trace,
		Debug,
		Info,
		Warn,
		Error,
		Fatal,
	}

	/// <summary>
	/// The library's interface also has IsLogLevelEnabled, but this one has only Log.
	/// </summary>
	public interface IMvxLog
	{
		bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);
	}

	public interface IMvxLogProvider
	{
		IMvxLog GetLogFor(string name);
	}

	public static class MvxLogExtensions
	{
		public static void Info(this IMvxLog logger, string message)
		{
			logger.Log(MvxLogLevel.Info, () => message);
		}

		public static void Warn(this IMvxLog logger, string message)
		{
			logger.Log(MvxLogLevel.Warn, () => message);
		}

		public static void Error(this IMvxLog logger, Exception exception, string message)
		{
			logger.Log(MvxLogLevel.Error, () => message, exception);
		}
	}

	public class MvxConsoleLogProvider : IMvxLogProvider
	{
		public IMvxLog GetLogFor(string name)
		{
			return new ConsoleLog(name);
		}

		private sealed class ConsoleLog : IMvxLog
		{
			private readonly string m_name;

			public ConsoleLog(string name)
			{
				m_name = name;
			}

			public bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters)
			{
				if (messageFunc == null)
					return true;

				var message = messageFunc();
				if (formatParameters != null && formatParameters.Length != 0)
					message = string.Format(message, formatParameters);
				Console.Error.WriteLine($"mvx {logLevel} {m_name}: {message}{(exception == null ? "" : " " + exception)}");
				return true;
			}
		}
	}

	/// <summary>The framework's own log: the registered provider's, or the console when there is none yet.</summary>
	internal static class MvxFrameworkLog
	{
		public static IMvxLog Instance
		{
			get
			{
				IMvxLogProvider provider = null;
				if (Mvx.IoCProvider == null || !Mvx.IoCProvider.TryResolve(out provider))
					provider = new MvxConsoleLogProvider();
				return provider.GetLogFor("MvvmCross");
			}
		}
	}
}
