/*
 * Lets a caller tie cleanup to a connector's lifetime without changing the connector. Every
 * IConnector call passes straight through to the wrapped instance, and only Dispose adds work.
 */
using System;
using System.Data;
using Libronix.Utility;
using Libronix.Utility.Data;

namespace Lorvinix.Mobile.Accounts
{
	/// <summary>
	/// Wraps an IConnector and runs an additional action after disposing.
	/// </summary>
	internal sealed class ConnectorWrapper : IConnector
	{
		private readonly IConnector m_connector;
		private Action m_afterDispose;

		public ConnectorWrapper(IConnector connector, Action afterDispose)
		{
			m_connector = connector;
			m_afterDispose = afterDispose;
		}

		public Scope OpenConnection()
		{
			return m_connector.OpenConnection();
		}

		public Scope BeginTransaction()
		{
			return m_connector.BeginTransaction();
		}

		public Scope BeginTransaction(IsolationLevel isolationLevel)
		{
			return m_connector.BeginTransaction(isolationLevel);
		}

		public void CommitTransaction()
		{
			m_connector.CommitTransaction();
		}

		public int ExecuteNonQuery(string text, params object[] parameterNamesAndValues)
		{
			return m_connector.ExecuteNonQuery(text, parameterNamesAndValues);
		}

		public IDataReader ExecuteReader(string text, params object[] parameterNamesAndValues)
		{
			return m_connector.ExecuteReader(text, parameterNamesAndValues);
		}

		public T ExecuteScalar<T>(string text, params object[] parameterNamesAndValues)
		{
			return m_connector.ExecuteScalar<T>(text, parameterNamesAndValues);
		}

		public IDbCommand CreateCommand(string text, params object[] parameterNamesAndValues)
		{
			return m_connector.CreateCommand(text, parameterNamesAndValues);
		}

		public IDbConnection Connection { get { return m_connector.Connection; } }

		public IDbTransaction Transaction { get { return m_connector.Transaction; } }

		/// <summary>
		/// The callback runs even when the inner Dispose throws. The field is cleared in a finally,
		/// so a second Dispose, or one after the callback itself threw, never runs it again.
		/// Exceptions from either step still reach the caller.
		/// </summary>
		public void Dispose()
		{
			try
			{
				m_connector.Dispose();
			}
			finally
			{
				if (m_afterDispose != null)
				{
					try
					{
						m_afterDispose();
					}
					finally
					{
						m_afterDispose = null;
					}
				}
			}
		}
	}
}
