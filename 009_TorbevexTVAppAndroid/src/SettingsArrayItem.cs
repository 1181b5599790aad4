/*
 * Immutable holder that pairs a settings item type with the settings view model and an image. All
 * three are fixed at construction and exposed only through read-only properties.
 */
using System;
using Android.Graphics.Drawables;
using Torbevex.TVApp.Core.ViewModels;

namespace Torbevex.TVApp.Android
{
	public class SettingsArrayItem
	{
		readonly SettingsItemType m_type;
		readonly SettingsViewModel m_viewModel;
		readonly Drawable m_mainImage;

		public SettingsArrayItem (SettingsItemType type, SettingsViewModel viewModel, Drawable mainImage)
		{
			m_type = type;
			m_viewModel = viewModel;
			m_mainImage = mainImage;
		}

		public SettingsItemType Type {
			get { return m_type; }
		}

		public Drawable MainImage {
			get { return m_mainImage; }
		}

		public SettingsViewModel ViewModel {
			get { return m_viewModel; }
		}
	}
}
