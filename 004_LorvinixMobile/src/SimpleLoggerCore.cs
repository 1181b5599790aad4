/*
 * Maps each level check and write method of LoggerCore onto one fixed threshold and one abstract
 * LogMessage sink. Subclasses decide where the text goes and can use FormatMessage to build the
 * line.
 */
namespace Lorvinix.Mobile
{
	using Libronix.Utility;
	using Libronix.Utility.Logging;

	public abstract class SimpleLoggerCore : LoggerCore
	{
		public enum LogLevel
		{
			Debug,
			Info,
			Warn,
			Error,
			Fatal,
			/// <summary>
			/// With Off set to int.MaxValue, every IsXEnabledCore comparison below is false, so
			/// nothing counts as enabled.
			/// </summary>
			Off = int.MaxValue,
		}

		private readonly string m_name;
		private readonly LogLevel m_level;

		protected SimpleLoggerCore(string name, LogLevel level = LogLevel.Debug)
		{
			m_name = name;
			m_level = level;
		}

		/// <summary>
		/// The stored level is a minimum. With Warn, for example, Debug and Info report false,
		/// while Warn, Error and Fatal report true.
		/// </summary>
		protected override bool IsDebugEnabledCore { get { return m_level <= LogLevel.Debug; } }
		protected override bool IsInfoEnabledCore { get { return m_level <= LogLevel.Info; } }
		protected override bool IsWarnEnabledCore { get { return m_level <= LogLevel.Warn; } }
		protected override bool IsErrorEnabledCore { get { return m_level <= LogLevel.Error; } }
		protected override bool IsFatalEnabledCore { get { return m_level <= LogLevel.Fatal; } }

		/// <summary>
		/// These methods do not check the threshold themselves. They only tag the message with its
		/// level and pass it to LogMessage.
		/// </summary>
		protected override void DebugCore(string message, params object[] args)
		{
			LogMessage(LogLevel.Debug, message, args);
		}

		protected override void InfoCore(string message, params object[] args)
		{
			LogMessage(LogLevel.Info, message, args);
		}

		protected override void WarnCore(string message, params object[] args)
		{
			LogMessage(LogLevel.Warn, message, args);
		}

		protected override void ErrorCore(string message, params object[] args)
		{
			LogMessage(LogLevel.Error, message, args);
		}

		protected override void FatalCore(string message, params object[] args)
		{
			LogMessage(LogLevel.Fatal, message, args);
		}

		protected string FormatMessage(LogLevel level, string message, object[] args)
		{
			// {0,-5} left-aligns the level name in five characters, giving for example "[Info ]
			// Sync: started".
			return string.Format("[{0,-5}] {1}: {2}", level, m_name, FormatMessage(message, args));
		}

		protected string FormatMessage(string message, object[] args)
		{
			// With no arguments the message is returned as is, so literal braces in it are not
			// read as format items.
			if (!args.IsNullOrEmpty())
				return string.Format(message, args);

			return message;
		}

		protected abstract void LogMessage(LogLevel level, string message, object[] args);
	}
}
