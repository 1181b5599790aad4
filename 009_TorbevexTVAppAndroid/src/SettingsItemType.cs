/*
 * Lists the kinds of settings entry: sign in or out, and kids mode.
 */
namespace Torbevex.TVApp.Android
{
	public enum SettingsItemType
	{
		SignInOut,
		KidsMode
	}
}
