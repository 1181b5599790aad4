/*
 * Gives the rest of the app one platform layer for the file system and for opening local
 * databases, reached through a single instance that is created on first use. Subclasses supply the
 * file and database operations. LogTimedSettings lets them wrap the database callbacks they are
 * given so that each call is timed in the debug log.
 */
namespace Lorvinix.Mobile
{
	using System;
	using Android;
	using Libronix.Utility.Data;
	using Libronix.Utility.Logging;

	internal abstract class PlatformServices
	{
		public abstract string ApplicationSupportPath { get; }
		public abstract IConnectorProvider CreateLocalFileDatabase(string path, LocalFileDatabaseSettings settings);
		public abstract string[] GetFiles(string path);
		public abstract bool CreateDirectory(string path);
		public abstract bool DirectoryExists(string path);
		public abstract bool FileExists(string path);
		public abstract void Move(string sourceFileName, string destFileName);
		public abstract bool TryDeleteFile(string path);

		public static PlatformServices Instance { get { return s_lazyPlatformServices.Value; } }

		protected static LocalFileDatabaseSettings LogTimedSettings(Logger log, LocalFileDatabaseSettings settings)
		{
			// Each lambda captures the original settings and the log, so the timing covers just
			// that callback. The branches differ only in the fourth callback, which is forwarded
			// only when the original has one.
			if (settings.IsDatabaseCorrupt != null)
				return new LocalFileDatabaseSettings(
					x => {
						using (LogUtility.TimedDebug(log, "CreateConnection"))
							return settings.CreateConnection(x);
					},
					x => {
						using (LogUtility.TimedDebug(log, "ValidateDatabase"))
							return settings.ValidateDatabase(x);
					},
					x => {
						using (LogUtility.TimedDebug(log, "CreateDatabase"))
							settings.CreateDatabase(x);
					},
					x => {
						using (LogUtility.TimedDebug(log, "IsDatabaseCorrupt"))
							return settings.IsDatabaseCorrupt(x);
					});
			else
				return new LocalFileDatabaseSettings(
					x => {
						using (LogUtility.TimedDebug(log, "CreateConnection"))
							return settings.CreateConnection(x);
					},
					x => {
						using (LogUtility.TimedDebug(log, "ValidateDatabase"))
							return settings.ValidateDatabase(x);
					},
					x => {
						using (LogUtility.TimedDebug(log, "CreateDatabase"))
							settings.CreateDatabase(x);
					});
		}

		/// <summary>
		/// Lazy's default mode lets CreatePlatformServices run only once, even when Instance is
		/// first read from several threads at the same time.
		/// </summary>
		private static readonly Lazy<PlatformServices> s_lazyPlatformServices = new Lazy<PlatformServices>(CreatePlatformServices);

		private static PlatformServices CreatePlatformServices()
		{
			return new AndroidPlatformServices();
		}
	}
}
