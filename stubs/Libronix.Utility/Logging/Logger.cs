// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
namespace Libronix.Utility.Logging
{
	/// <summary>
	/// A named logger. Loggers are made in static initializers before LogManager.Initialize runs, so the core
	/// is looked up on first use and again after Initialize.
	/// </summary>
	public sealed class Logger
	{
		internal Logger(string name)
		{
			m_name = name;
		}

		public void Debug(string message, params object[] args) => Write(LogLevel.Debug, message, args);

		public void Info(string message, params object[] args) => Write(LogLevel.Info, message, args);

		public void Warn(string message, params object[] args) => Write(LogLevel.Warn, message, args);

		public void Error(string message, params object[] args) => Write(LogLevel.Error, message, args);

		internal void ResetCore()
		{
			m_core = null;
		}

		private void Write(LogLevel level, string message, object[] args)
		{
			var core = m_core ?? (m_core = LogManager.CreateCore(m_name));
			core.Write(level, message, args);
		}

		private readonly string m_name;
		private volatile LoggerCore m_core;
	}
}
