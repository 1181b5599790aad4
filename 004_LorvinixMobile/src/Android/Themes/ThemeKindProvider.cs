using System;
using JetBrains.Annotations;

namespace Lorvinix.Mobile.Android.Themes
{
	/// <summary>
	/// Thin service provider to allow consumers to get the theme without directly using StaticAppState and the LorvinixMobileApplication
	/// </summary>
	public class ThemeKindProvider
	{
		private readonly Func<ThemeKind> m_fnGetCurrentTheme;

		/// <summary>
		/// Wrap an existing delegate implementation for the theme provider
		/// </summary>
		public ThemeKindProvider([NotNull] Func<ThemeKind> fnGetCurrentTheme)
		{
			// The delegate is evaluated on every call, so the theme is never cached here.
			m_fnGetCurrentTheme = fnGetCurrentTheme;
		}

		/// <summary>
		/// Get the currently selected theme from <see cref="StaticAppState"/>
		/// </summary>
		public ThemeKind GetCurrentTheme()
		{
			return m_fnGetCurrentTheme();
		}
	}
}
