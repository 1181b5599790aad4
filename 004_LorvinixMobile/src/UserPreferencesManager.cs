/*
 * Exposes UserSettings as IPreferencesManager by forwarding each get, set and delete by key.
 */
namespace Lorvinix.Mobile
{
	using Libronix.Utility.Preferences;

	public class UserPreferencesManager : IPreferencesManager
	{
		private readonly UserSettings m_settings;

		public UserPreferencesManager(UserSettings settings)
		{
			m_settings = settings;
		}

		public T GetPreferenceValue<T>(string key)
		{
			// default(T) is the fallback passed to GetValue, for example 0 for int or null for
			// string.
			return m_settings.GetValue(key, default(T));
		}

		public void SetPreferenceValue<T>(string key, T value)
		{
			m_settings.SetValue(key, value);
		}

		public void DeletePreferenceValue(string key)
		{
			m_settings.DeleteValue(key);
		}
	}
}
