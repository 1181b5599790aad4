namespace Torbevex.TVApp.Core.ViewModels.Main
{
	/// <summary>
	/// The top-level features of the main screen; saved in a bundle as JSON.
	/// </summary>
	public enum MainFeature
	{
		Home,
		Settings,
		Search,
	}
}
