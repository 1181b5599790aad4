namespace Torbevex.TVApp.Core
{
	/// <summary>
	/// How an item is licensed, parsed from the API's license kind text; Unknown when it is missing or
	/// not recognised.
	/// </summary>
	public enum LicenseKind
	{
		Unknown,
		Free,
		Owned,
		Plus,
	}
}
