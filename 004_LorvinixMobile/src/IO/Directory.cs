/*
 * Static directory helpers that forward each call to PlatformServices.Instance. That instance must
 * be set before any call, and relative paths resolve the way the platform implementation resolves
 * them.
 */
namespace Lorvinix.Mobile.IO
{
	public static class Directory
	{
		public static string[] GetFiles(string path)
		{
			return PlatformServices.Instance.GetFiles(path);
		}

		public static bool CreateDirectory(string path)
		{
			return PlatformServices.Instance.CreateDirectory(path);
		}

		public static bool Exists(string path)
		{
			return PlatformServices.Instance.DirectoryExists(path);
		}
	}
}
