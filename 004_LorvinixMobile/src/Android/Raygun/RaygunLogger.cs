/*
 * Extends the Android logger so every message is still logged through the base class and, at or
 * above a separate threshold, is also sent to Raygun.
 */
using Libronix.Utility.Logging;

namespace Lorvinix.Mobile.Android.Raygun
{
	public class RaygunLogger : AndroidLogger
	{
		private readonly SimpleLoggerCore.LogLevel m_raygunLogLevel;

		public RaygunLogger(string name, SimpleLoggerCore.LogLevel logLevel = SimpleLoggerCore.LogLevel.Debug, SimpleLoggerCore.LogLevel raygunLogLevel = SimpleLoggerCore.LogLevel.Error)
			: base(name, logLevel)
		{
			m_raygunLogLevel = raygunLogLevel;
		}

		protected override void LogMessage(SimpleLoggerCore.LogLevel level, string message, object[] args)
		{
			base.LogMessage(level, message, args);

			// This threshold is independent of the base logger's level and defaults to Error.
			if (level >= m_raygunLogLevel)
				RaygunUtility.LogError(message, args);
		}
	}
}
