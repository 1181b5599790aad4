namespace Torbevex.TVApp.Core.ViewModels
{
	/// <summary>
	/// The background picture of an intro message.
	/// </summary>
	public enum IntroMessageImage
	{
		Grow,
	}
}
