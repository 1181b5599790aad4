/*
 * Holds the top-level sections offered by the feature provider and tracks which one is selected.
 * The constructor fixes the list once. Start selects Home unless a selection was restored earlier
 * from the bundle. The selection is saved to and restored from the bundle as JSON under one key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torbevex.TVApp.Core.ViewModels.Main;
using Libronix.Utility;
using Libronix.Utility.Json;
using MvvmCross.ViewModels;

namespace Torbevex.TVApp.Core.ViewModels
{
	public sealed class MainViewModel : Lorvinix.Mobile.ViewModels.ViewModelBase
	{
		/// <summary>
		/// Adds features in the fixed order Home, Settings, Search, each only if the provider
		/// reports it as supported. Each feature is paired with its view model type.
		/// </summary>
		public MainViewModel(IMainFeatureListProvider featureProvider)
		{
			var features = new List<MainFeatureInfo>();
			IReadOnlyCollection<MainFeature> supportedFeatures = featureProvider.SupportedFeatures;

			if (supportedFeatures.Contains(MainFeature.Home))
				features.Add(new MainFeatureInfo(MainFeature.Home, typeof(CategoriesViewModel)));

			if (supportedFeatures.Contains(MainFeature.Settings))
				features.Add(new MainFeatureInfo(MainFeature.Settings, typeof(SettingsViewModel)));

			if (supportedFeatures.Contains(MainFeature.Search))
				features.Add(new MainFeatureInfo(MainFeature.Search, typeof(SearchResultsViewModel)));

			m_features = features.AsReadOnly();
		}

		protected override void ReloadFromBundle(IMvxBundle state)
		{
			base.ReloadFromBundle(state);

			// Restores only when the key is present. First throws if the saved feature is not in
			// the current list, for example when it was saved while Search was supported but
			// Search is supported no longer.
			if (state.Data.GetValueOrDefault(c_selectedFeatureKey, (Func<string>) null) is { } stateJson)
			{
				var feature = stateJson.FromJson<MainFeature>();
				SelectFeature(Features.First(x => x.Feature == feature));
			}
		}

		protected override void SaveStateToBundle(IMvxBundle bundle)
		{
			// Requires SelectedFeature to be non-null, which Start ensures.
			bundle.Data[c_selectedFeatureKey] = SelectedFeature.Feature.ToJson();

			base.SaveStateToBundle(bundle);
		}

		public override void Start()
		{
			base.Start();

			// Home is selected only when nothing is selected yet (a restored feature is kept);
			// First throws if Home is not supported.
			if (SelectedFeature == null)
				SelectFeature(m_features.First(x => x.Feature == MainFeature.Home));
		}

		public IReadOnlyCollection<MainFeatureInfo> Features => m_features;

		public MainFeatureInfo SelectedFeature
		{
			get => m_selectedFeature;
			private set => SetPropertyField(nameof(SelectedFeature), value, ref m_selectedFeature);
		}

		public IMvxViewModel SelectedViewModel
		{
			get => m_selectedViewModel;
			private set => SetPropertyField(nameof(SelectedViewModel), value, ref m_selectedViewModel);
		}

		/// <summary>
		/// Skips the assignment when the same instance is already selected.
		/// </summary>
		void SelectFeature(MainFeatureInfo mainFeatureInfo, IDictionary<string, string> parameters = null)
		{
			if (m_selectedFeature != mainFeatureInfo)
				SelectedFeature = mainFeatureInfo;
		}

		/// <summary>
		/// Bundle key under which the selected feature's JSON is stored.
		/// </summary>
		const string c_selectedFeatureKey = "feature";

		readonly System.Collections.ObjectModel.ReadOnlyCollection<MainFeatureInfo> m_features;
		MainFeatureInfo m_selectedFeature;
		IMvxViewModel m_selectedViewModel;
	}
}
