using System;

namespace Lorvinix.Mobile
{
  /// <summary>
  /// Reports errors to an external service, either with a format string alone or with an exception.
  /// </summary>
  public interface IErrorReporter
  {
    /// <summary>
    /// Log an error to the error reporting service.
    /// </summary>
    void LogError(string messageFormat, params object[] args);

    /// <summary>
    /// Log an error to the error reporting service.
    /// </summary>
    void LogError(Exception ex, string messageFormat, params object[] args);

  }
}
