/*
 * Lists the three color themes the app can show.
 */
namespace Lorvinix.Mobile.Android.Themes
{
  public enum ThemeKind
  {
    Normal,
    LowLight,
    Sepia
  }
}
