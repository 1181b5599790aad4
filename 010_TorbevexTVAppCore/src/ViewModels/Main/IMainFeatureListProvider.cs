using System.Collections.ObjectModel;

namespace Torbevex.TVApp.Core.ViewModels.Main
{
	/// <summary>
	/// Supplies the main features the platform supports; MainViewModel shows only these.
	/// </summary>
	public interface IMainFeatureListProvider
	{
		ReadOnlyCollection<MainFeature> SupportedFeatures { get; }
	}
}
