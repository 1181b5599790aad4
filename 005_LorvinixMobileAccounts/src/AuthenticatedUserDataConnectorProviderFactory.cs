/*
 * Keeps each user's local databases under their own folder, ApplicationSupportPath/Users/<id>,
 * with id 0 while nobody is signed in. Every provider it hands out is a suspendable wrapper that
 * builds its real provider through the base factory with the user folder prefixed, and the factory
 * tracks each wrapper by weak reference. When authentication state changes, all live wrappers are
 * suspended, the user id is updated, files move from folder 0 to the new user's folder on sign-in,
 * and the wrappers resume against the new path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Libronix.Utility;
using Libronix.Utility.Data;
using Libronix.Utility.IfNotNull;
using Libronix.Utility.Invariant;
using Libronix.Utility.Logging;
using Lorvinix.Mobile.Threading;

namespace Lorvinix.Mobile.Accounts
{
	public class AuthenticatedUserDataConnectorProviderFactory : UserDataConnectorProviderFactory
	{
		static readonly Logger Log = LogManager.GetLogger(typeof(AuthenticatedUserDataConnectorProviderFactory).Name);

		readonly AuthenticationManager m_authenticationManager;
		/// <summary>
		/// Weak references let wrappers be collected once callers drop them; dead entries are
		/// skipped during suspend and resume but stay in the list.
		/// </summary>
		readonly List<WeakReference<SuspendableConnectorProvider>> m_connectorProviders;
		/// <summary>
		/// Null when signed out or when there is no user. BasePath and the path helpers read it,
		/// and UpdateUserId and the state-change handler write it.
		/// </summary>
		int? m_userId;

		public AuthenticatedUserDataConnectorProviderFactory(AuthenticationManager authenticationManager)
		{
			m_authenticationManager = authenticationManager;
			// Sets the starting id, which the handler later compares against to tell a sign-in
			// from a sign-out.
			UpdateUserId();

			m_authenticationManager.AuthenticationStateChanged += OnAuthenticationStateChanged;
			
			m_connectorProviders = new List<WeakReference<SuspendableConnectorProvider>>();
		}

		public override string BasePath { get { return GetUserDataPath(m_userId); } }

		protected override IConnectorProviderFactory CreateConnectorProviderFactory()
		{
			return ConnectorProviderFactory.CreateLocalStorageDatabaseFactory("Users");
		}

		/// <summary>
		/// The base factory calls this for each relative path. The wrapper's constructor
		/// immediately builds its inner provider through CreateUserDataConnectorProvider.
		/// </summary>
		protected override IConnectorProvider GetProviderForPathCore(string relativePath, Func<string, IDbConnection> createConnection, Func<IConnector, bool> validateDatabase, Action<IConnector> createDatabase, Func<string, bool> isDatabaseCorrupt)
		{
			var provider = new SuspendableConnectorProvider(this, relativePath, createConnection, validateDatabase, createDatabase, isDatabaseCorrupt);

			lock (m_connectorProviders)
			{
				m_connectorProviders.Add(new WeakReference<SuspendableConnectorProvider>(provider));
			}

			return provider;
		}

		void UpdateUserId()
		{
			// A user counts only while IsSignedIn is true and User is set; otherwise the id is
			// null, which maps to folder 0.
			m_userId = !m_authenticationManager.IsSignedIn || m_authenticationManager.User == null ?
				(int?)null : m_authenticationManager.User.Id;
		}

		IConnectorProvider CreateUserDataConnectorProvider(string relativePath, Func<string, IDbConnection> createConnection, Func<IConnector, bool> validateDatabase, Action<IConnector> createDatabase, Func<string, bool> isDatabaseCorrupt)
		{
			UpdateUserId();
			// Example: id 42 and relative path notes.db give
			// ApplicationSupportPath/Users/42/notes.db. This goes to the base implementation, not
			// the override, so no second wrapper is made.
			var userRelativePath = System.IO.Path.Combine(GetUserDataPath(m_userId), relativePath);
			return base.GetProviderForPathCore(userRelativePath, createConnection, validateDatabase, createDatabase, isDatabaseCorrupt);
		}

		void OnAuthenticationStateChanged(object sender, EventArgs e)
		{
			var oldUserId = m_userId;
			var newUserId = m_authenticationManager.User.IfNotNull(x => x.Id);

			// Only a change between two different non-null ids throws. Sign-in (null to an id),
			// sign-out (an id to null) and an unchanged id all pass.
			if (oldUserId != newUserId && oldUserId != null && newUserId != null)
			{
				throw new InvalidOperationException("Changing users is not supported");
			}

			// The lock spans the whole swap, so no new wrapper can register between suspending and
			// resuming.
			lock (m_connectorProviders)
			{
				foreach (var connectorProviderReference in m_connectorProviders)
				{
					SuspendableConnectorProvider connectorProvider;
					if (connectorProviderReference.TryGetTarget(out connectorProvider))
					{
						connectorProvider.Suspend();
					}
				}

				m_userId = newUserId;

				// Files move only on sign-in, and only after every wrapper has been suspended.
				// Sign-out leaves the user's folder in place, and later providers open folder 0.
				if (oldUserId == null && newUserId != null)
				{
					MoveUserData(oldUserId, newUserId);
				}

				foreach (var connectorProviderReference in m_connectorProviders)
				{
					SuspendableConnectorProvider connectorProvider;
					if (connectorProviderReference.TryGetTarget(out connectorProvider))
					{
						connectorProvider.Resume();
					}
				}
			}
		}

		static void MoveUserData(int? oldUserId, int? newUserId)
		{
			// The only caller passes a null oldUserId, so oldPath is folder 0.
			var oldPath = GetUserDataPath(oldUserId);
			var newPath = GetUserDataPath(newUserId);

			if (Lorvinix.Mobile.IO.Directory.Exists(oldPath))
			{
				// An existing target folder stops the whole move, so no file there is overwritten;
				// the old files stay in folder 0.
				if (Lorvinix.Mobile.IO.Directory.Exists(newPath))
				{
					Log.Warn("New user data path already exists for user {0}. Not moving any files.", newUserId);
					return;
				}

				Log.Info("Moving user data files from user {0} to {1}.", oldUserId, newUserId);

				Lorvinix.Mobile.IO.Directory.CreateDirectory(newPath);

				var oldFiles = Lorvinix.Mobile.IO.Directory.GetFiles(oldPath);
				// Each file keeps its name in the new folder. The old folder itself is left in
				// place.
				foreach (var oldFile in oldFiles)
				{
					var newFile = System.IO.Path.Combine(newPath, System.IO.Path.GetFileName(oldFile));
					Lorvinix.Mobile.IO.File.Move(oldFile, newFile);
				}
			}
		}

		static string GetUserDataPath(int? userId)
		{
			// A null id becomes 0, so signed-out data lives in Users/0, while id 42 gives
			// Users/42.
			return System.IO.Path.Combine(ConnectorProviderFactory.ApplicationSupportPath, "Users", (userId ?? 0).ToInvariantString());
		}

		/// <summary>
		/// Wraps the provider for one relative path so it can be torn down and rebuilt against a
		/// new user folder while callers keep the same object.
		/// </summary>
		sealed class SuspendableConnectorProvider : IConnectorProvider, IDisposable
		{
			readonly AuthenticatedUserDataConnectorProviderFactory m_factory;
			readonly string m_relativePath;
			readonly Func<string, IDbConnection> m_createConnection;
			readonly Func<IConnector, bool> m_validateDatabase;
			readonly Action<IConnector> m_createDatabase;
			readonly Func<string, bool> m_isDatabaseCorrupt;

			readonly BooleanCondition m_suspendedCondition;
			/// <summary>
			/// Counts connectors handed out and not yet ended. Suspend waits for it to reach zero
			/// before disposing the inner provider.
			/// </summary>
			readonly CounterCondition m_counter;
			
			IConnectorProvider m_connectorProvider;

			public SuspendableConnectorProvider(AuthenticatedUserDataConnectorProviderFactory factory, string relativePath, Func<string, IDbConnection> createConnection, Func<IConnector, bool> validateDatabase, Action<IConnector> createDatabase, Func<string, bool> isDatabaseCorrupt)
			{
				m_factory = factory;
				m_relativePath = relativePath;
				m_createConnection = createConnection;
				m_validateDatabase = validateDatabase;
				m_createDatabase = createDatabase;
				m_isDatabaseCorrupt = isDatabaseCorrupt;

				m_suspendedCondition = new BooleanCondition();
				m_counter = new CounterCondition();

				CreateConnectorProvider();
			}

			public IConnector CreateConnector()
			{
				// Blocks while suspended; the counter tracks open connectors and is lowered when
				// the wrapper ends, or at once when the inner provider fails to make one.
				var connector = m_suspendedCondition.WhenNotSet(() =>
				{
					m_counter.Increment();
					try
					{
						return m_connectorProvider.CreateConnector();
					}
					catch
					{
						m_counter.Decrement();
						throw;
					}
				});

				return new ConnectorWrapper(connector, () => m_counter.Decrement());
			}

			public void Dispose()
			{
				DisposableUtility.Dispose(ref m_connectorProvider);
			}

			public void Suspend()
			{
				// The flag is set first so new CreateConnector calls wait. The inner provider is
				// disposed only once every outstanding connector has ended.
				m_suspendedCondition.Set();
				m_counter.WhenZero(() => DisposableUtility.Dispose(ref m_connectorProvider));
			}

			public void Resume()
			{
				// The new provider is built before the flag is cleared, so released callers get a
				// provider for the current user, because CreateUserDataConnectorProvider rereads
				// the id.
				CreateConnectorProvider();
				m_suspendedCondition.Clear();
			}

			void CreateConnectorProvider()
			{
				m_connectorProvider = m_factory.CreateUserDataConnectorProvider(m_relativePath, m_createConnection, m_validateDatabase, m_createDatabase, m_isDatabaseCorrupt);
			}
		}
	}
}
