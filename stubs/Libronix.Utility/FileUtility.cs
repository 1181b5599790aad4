// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using System.IO;

namespace Libronix.Utility
{
	public static class FileUtility
	{
		/// <summary>
		/// Deletes the file; true if it is gone afterwards. Never throws.
		/// </summary>
		public static bool TryDelete(string path)
		{
			try
			{
				File.Delete(path);
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
			{
			}
			return !File.Exists(path);
		}
	}
}
