// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using Libronix.Utility.SQLite;

namespace Libronix.Utility.Data
{
	public static class ConnectorProviderFactoryUtility
	{
		/// <summary>
		/// A SQLite database at the path: created with <paramref name="dropHandler"/> when new (or when
		/// validation fails), checked with <paramref name="validationFailureHandler"/> when it exists.
		/// </summary>
		public static IConnectorProvider GetProviderForPath(this IConnectorProviderFactory factory, string relativePath,
			Func<IConnector, bool> validationFailureHandler, Action<IConnector> dropHandler)
		{
			return factory.GetProviderForPath(relativePath, SQLiteUtility.CreateDefaultConnection, validationFailureHandler, dropHandler, SQLiteUtility.IsDatabaseCorrupt);
		}
	}
}
