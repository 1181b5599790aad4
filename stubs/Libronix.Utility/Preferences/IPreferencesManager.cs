// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
namespace Libronix.Utility.Preferences
{
	public interface IPreferencesManager
	{
		T GetPreferenceValue<T>(string key);
		void SetPreferenceValue<T>(string key, T value);
		void DeletePreferenceValue(string key);
	}
}
