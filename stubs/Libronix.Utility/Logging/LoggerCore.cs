// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;

namespace Libronix.Utility.Logging
{
	/// <summary>
	/// Writes the messages of one named logger; subclasses decide which levels are on and where they go.
	/// </summary>
	public abstract class LoggerCore
	{
		protected abstract bool IsDebugEnabledCore { get; }
		protected abstract bool IsInfoEnabledCore { get; }
		protected abstract bool IsWarnEnabledCore { get; }
		protected abstract bool IsErrorEnabledCore { get; }
		protected abstract bool IsFatalEnabledCore { get; }

		protected abstract void DebugCore(string message, params object[] args);
		protected abstract void InfoCore(string message, params object[] args);
		protected abstract void WarnCore(string message, params object[] args);
		protected abstract void ErrorCore(string message, params object[] args);
		protected abstract void FatalCore(string message, params object[] args);

		internal void Write(LogLevel level, string message, object[] args)
		{
			switch (level)
			{
			case LogLevel.Debug:
				if (IsDebugEnabledCore)
					DebugCore(message, args);
				break;
			case LogLevel.Info:
				if (IsInfoEnabledCore)
					InfoCore(message, args);
				break;
			case LogLevel.Warn:
				if (IsWarnEnabledCore)
					WarnCore(message, args);
				break;
			case LogLevel.Error:
				if (IsErrorEnabledCore)
					ErrorCore(message, args);
				break;
			default:
				if (IsFatalEnabledCore)
					FatalCore(message, args);
				break;
			}
		}
	}

	internal enum LogLevel
	{
		Debug,
		Info,
		Warn,
		Error,
		Fatal,
	}

	/// <summary>
	/// Used until LogManager.Initialize gives a factory: writes every message to standard error.
	/// </summary>
	internal sealed class ConsoleLoggerCore : LoggerCore
	{
		public ConsoleLoggerCore(string name)
		{
			m_name = name;
		}

		protected override bool IsDebugEnabledCore => true;
		protected override bool IsInfoEnabledCore => true;
		protected override bool IsWarnEnabledCore => true;
		protected override bool IsErrorEnabledCore => true;
		protected override bool IsFatalEnabledCore => true;

		protected override void DebugCore(string message, params object[] args) => WriteLine("Debug", message, args);
		protected override void InfoCore(string message, params object[] args) => WriteLine("Info", message, args);
		protected override void WarnCore(string message, params object[] args) => WriteLine("Warn", message, args);
		protected override void ErrorCore(string message, params object[] args) => WriteLine("Error", message, args);
		protected override void FatalCore(string message, params object[] args) => WriteLine("Fatal", message, args);

		private void WriteLine(string level, string message, object[] args)
		{
			Console.Error.WriteLine("[{0,-5}] {1}: {2}", level, m_name, LogManager.Format(message, args));
		}

		private readonly string m_name;
	}
}
