/*
 * Static file helpers that forward to PlatformServices.Instance. Existence checks, moves and
 * deletes therefore follow the platform's path resolution, and TryDelete reports failure by
 * returning false.
 */
namespace Lorvinix.Mobile.IO
{
	public static class File
	{
		public static bool Exists(string path)
		{
			return PlatformServices.Instance.FileExists(path);
		}

		public static void Move(string sourceFileName, string destFileName)
		{
			PlatformServices.Instance.Move(sourceFileName, destFileName);
		}

		public static bool TryDelete(string path)
		{
			return PlatformServices.Instance.TryDeleteFile(path);
		}
	}
}
