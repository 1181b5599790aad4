// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
namespace Libronix.Utility.Json
{
	/// <summary>
	/// How JSON is read. Unless IgnoresExtraProperties is set, a JSON property the type lacks is an error.
	/// </summary>
	public class JsonInputSettings
	{
		public bool IgnoresExtraProperties { get; set; }
	}
}
