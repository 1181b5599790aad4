// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
namespace Libronix.Utility.Json
{
	/// <summary>
	/// How JSON is written. The callers set nothing on it, so it carries no options here: output is compact
	/// and leaves null values out.
	/// </summary>
	public class JsonOutputSettings
	{
	}
}
