namespace Lorvinix.Mobile
{
  /// <summary>
  /// Platform hook the shared code uses to restart the app.
  /// </summary>
  public interface IApplicationUtilityService
  {
    /// <summary>
    /// Force an app restart
    /// </summary>
    void RestartApp();

  }
}
