// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using System.Collections.Concurrent;
using System.Globalization;

namespace Libronix.Utility.Logging
{
	public static class LogManager
	{
		/// <summary>
		/// The factory is called with the logger's name. Loggers already handed out switch to it.
		/// </summary>
		public static void Initialize(Func<string, LoggerCore> createLoggerCore)
		{
			s_createLoggerCore = createLoggerCore;
			foreach (var logger in s_loggers.Values)
				logger.ResetCore();
		}

		public static Logger GetLogger(string name)
		{
			return s_loggers.GetOrAdd(name ?? "", x => new Logger(x));
		}

		internal static LoggerCore CreateCore(string name)
		{
			var create = s_createLoggerCore;
			return (create == null ? null : create(name)) ?? new ConsoleLoggerCore(name);
		}

		internal static string Format(string message, object[] args)
		{
			return args == null || args.Length == 0 ? message : string.Format(CultureInfo.InvariantCulture, message, args);
		}

		static readonly ConcurrentDictionary<string, Logger> s_loggers = new ConcurrentDictionary<string, Logger>();
		static volatile Func<string, LoggerCore> s_createLoggerCore;
	}
}
