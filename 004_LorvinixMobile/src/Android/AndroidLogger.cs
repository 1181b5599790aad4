/*
 * Sends log output to Android logcat, using the logger's name as the tag. Each level goes to the
 * matching Log call after the message is formatted with its arguments.
 */
namespace Lorvinix.Mobile.Android
{
	public class AndroidLogger : SimpleLoggerCore
	{
		private readonly string m_tag;

		public AndroidLogger(string name, LogLevel level = LogLevel.Debug) : base(name, level)
		{
			m_tag = name;
		}

		protected override void LogMessage(LogLevel level, string message, object[] args)
		{
			var fmtMessage = FormatMessage(message, args);

			switch (level)
			{
				case LogLevel.Debug:
					global::Android.Util.Log.Debug(m_tag, fmtMessage);
					break;

				case LogLevel.Info:
					global::Android.Util.Log.Info(m_tag, fmtMessage);
					break;

				case LogLevel.Warn:
					global::Android.Util.Log.Warn(m_tag, fmtMessage);
					break;

				case LogLevel.Error:
					global::Android.Util.Log.Error(m_tag, fmtMessage);
					break;

				// Logcat has no fatal level, so Fatal is written as an error with a "Fatal: "
				// prefix.
				case LogLevel.Fatal:
					global::Android.Util.Log.Error(m_tag, "Fatal: " + fmtMessage);
					break;

				// An unknown level is reported once through Wtf, and the message itself is then
				// written through Wtf as well.
				default:
					global::Android.Util.Log.Wtf(m_tag, "Log level not supported {0}", level);
					global::Android.Util.Log.Wtf(m_tag, fmtMessage);
					break;
			}
		}
	}
}
