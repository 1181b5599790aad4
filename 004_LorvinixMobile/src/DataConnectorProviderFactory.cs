/*
 * Base for factories that lazily build an inner factory and pass provider requests to it. When
 * opening a database throws DatabaseVersionException, the file is renamed aside once and the
 * request is retried with the file moved out of the way; a second such failure propagates to the
 * caller.
 */
using Libronix.Utility;
using Libronix.Utility.Data;
using Libronix.Utility.Logging;
using System;
using System.Data;
using System.IO;
using Logger = Libronix.Utility.Logging.Logger;

namespace Lorvinix.Mobile
{
	public abstract class DataConnectorProviderFactory : IConnectorProviderFactory
	{
		readonly Lazy<IConnectorProviderFactory> m_connectorProviderFactory;

		protected abstract IConnectorProviderFactory CreateConnectorProviderFactory();

		public virtual string BasePath => m_connectorProviderFactory.Value.BasePath;

		public IConnectorProvider GetProviderForPath(string relativePath, Func<string, IDbConnection> createConnection, Func<IConnector, bool> validateDatabase, 
			Action<IConnector> createDatabase, Func<string, bool> isDatabaseCorrupt)
		{
			// Limits repair to one attempt per call, so a database that keeps failing cannot loop
			// forever.
			bool fTriedRepair = false;
			while (true)
			{
				try
				{
					return GetProviderForPathCore(relativePath, createConnection, validateDatabase, createDatabase, isDatabaseCorrupt);
				}
				catch (DatabaseVersionException e)
				{
					if (fTriedRepair)
						throw;
					Log.Error("Failed to upgrade database. Moving it.\n{0}", e);
					fTriedRepair = true;

					string pathCurrent = Path.Combine(BasePath, relativePath);
					// Appends "-", the current UTC ISO 8601 time with each ':' replaced by '_',
					// and ".notupgraded", so each moved file keeps a name stamped with its time.
					string pathNew = pathCurrent + "-" + DateTimeUtility.ToIso8601(DateTime.UtcNow).Replace(':', '_') + ".notupgraded";
					IO.File.Move(pathCurrent, pathNew);
				}
			}
		}

		protected DataConnectorProviderFactory()
		{
			// Lazy defers the abstract CreateConnectorProviderFactory call until first use, which
			// comes after the derived constructor has run.
			m_connectorProviderFactory = new Lazy<IConnectorProviderFactory>(CreateConnectorProviderFactory);
		}

		protected virtual IConnectorProvider GetProviderForPathCore(string relativePath, Func<string, IDbConnection> createConnection, 
			Func<IConnector, bool> validateDatabase, Action<IConnector> createDatabase, Func<string, bool> isDatabaseCorrupt)
		{
			return m_connectorProviderFactory.Value.GetProviderForPath(relativePath, createConnection, validateDatabase, createDatabase, isDatabaseCorrupt);
		}

		private static readonly Logger Log = LogManager.GetLogger(nameof(DataConnectorProviderFactory));
	}
}
