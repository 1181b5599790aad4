/*
 * Implements the platform file and database services on Android. Every file operation passes
 * through ResolvePath, which anchors relative paths in the app's Personal folder.
 * ApplicationSupportPath exposes that same folder.
 */
using System;
using System.IO;
using Libronix.Utility;
using Libronix.Utility.Data;

namespace Lorvinix.Mobile.Android
{
	/// <summary>
	/// Every path is resolved against the Personal folder when it is relative.
	/// </summary>
	class AndroidPlatformServices : PlatformServices
	{
		public override string ApplicationSupportPath
		{
			get { return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal); }
		}

		public override IConnectorProvider CreateLocalFileDatabase(string path, LocalFileDatabaseSettings settings)
		{
			return new LocalFileDatabase(path, settings);
		}

		public override string[] GetFiles(string path)
		{
			return Directory.GetFiles(ResolvePath(path));
		}

		public override bool CreateDirectory(string path)
		{
			// Directory.CreateDirectory returns a DirectoryInfo, and its Exists flag becomes the
			// result.
			return Directory.CreateDirectory(ResolvePath(path)).Exists;
		}

		public override bool DirectoryExists(string path)
		{
			return Directory.Exists(ResolvePath(path));
		}

		public override bool FileExists(string path)
		{
			return System.IO.File.Exists(ResolvePath(path));
		}

		public override void Move(string sourceFileName, string destFileName)
		{
			System.IO.File.Move(ResolvePath(sourceFileName), ResolvePath(destFileName));
		}

		public override bool TryDeleteFile(string path)
		{
			return FileUtility.TryDelete(ResolvePath(path));
		}

		/// <summary>
		/// Rooted paths pass through unchanged. Relative paths are combined with the Personal
		/// folder, for example "db/a.db" becomes "&lt;Personal&gt;/db/a.db".
		/// </summary>
		private string ResolvePath(string path)
		{
			if (!Path.IsPathRooted(path))
				path = Path.Combine(ApplicationSupportPath, path);
			return path;
		}
	}
}
