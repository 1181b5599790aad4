using System;

namespace Torbevex.TVApp.Core.ViewModels.Main
{
	/// <summary>
	/// Pairs a main feature with the view model type that shows it.
	/// </summary>
	public sealed class MainFeatureInfo
	{
		public MainFeatureInfo(MainFeature feature, Type featureViewModelType)
		{
			Feature = feature;
			FeatureViewModelType = featureViewModelType;
		}

		public MainFeature Feature { get; }

		public Type FeatureViewModelType { get; }
	}
}
