using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Libronix.Utility;
using Libronix.Utility.Data;
using Libronix.Utility.IfNotNull;
using Libronix.Utility.Json;
using Libronix.Utility.Logging;
using Libronix.Utility.Net;
using Lorvinix.AccountServices.OAuth.Client.Dtos;
using Lorvinix.AccountServices.V1.Client.Dtos.Users;
using UserDto = Lorvinix.AccountServices.V1.Client.Dtos.Users.UserDto;

namespace Lorvinix.Mobile.Accounts
{
	/// <summary>
	/// Keeps one signed-in user in memory, mirrored to a local Users table and the shared account
	/// store. Events are raised synchronously on the calling thread.
	/// </summary>
	public sealed class AuthenticationManager : IDisposable
	{
		/// <summary>
		/// Raised when the <see cref="AuthenticationManager"/> is in an intermediate state between signed in and not signed in.
		/// </summary>
		/// <remarks>As a rule, this should not be subscribed outside of <see cref="AuthenticationManager"/>.</remarks>
		public event EventHandler AuthenticationStateChanging;

		/// <summary>
		/// Raised when <see cref="IsSignedIn"/> changes.
		/// </summary>
		/// <remarks>As a rule, this should not be subscribed outside of <see cref="AuthenticationManager"/>.</remarks>
		public event EventHandler AuthenticationStateChanged;

		/// <summary>
		/// Raised when <see cref="User"/> changes.
		/// </summary>
		/// <remarks>As a rule, this should not be subscribed outside of <see cref="AuthenticationManager"/>.</remarks>
		public event EventHandler UserUpdated;

		public static readonly string AuthenticationStateChangingEvent = "AuthenticationStateChanging";
		public static readonly string AuthenticationStateChangedEvent = "AuthenticationStateChanged";
		public static readonly string UserUpdatedEvent = "UserUpdated";

		/// <summary>
		/// Initializes a new instance of the <see cref="AuthenticationManager"/> class.
		/// </summary>
		/// <param name="accountStore">The account store.</param>
		/// <param name="networkConnectivityService">The network connectivity service.</param>
		/// <param name="settingsProvider">The settings.</param>
		public AuthenticationManager(IAccountStore accountStore, INetworkConnectivityService networkConnectivityService, Func<AuthenticationManagerSettings> settingsProvider, IServiceEndpointKindProvider serviceEndpointKindProvider)
		{
			m_accountStore = accountStore;
			m_networkConnectivityService = networkConnectivityService;
			// Settings are built on first use, so the provider must be ready before any member
			// that reads them runs. LoadUser in this constructor already reads them.
			m_settings = new Lazy<AuthenticationManagerSettings>(settingsProvider);
			m_core = new AuthenticationManagerCore();

			m_serviceEndpointKindProvider = serviceEndpointKindProvider;
			// A change of service endpoint kind signs the user out, because stored credentials
			// belong to the previous environment. Dispose unsubscribes.
			m_serviceEndpointKindProvider.KindChanged += this.OnKindChanged;

			// Restores any saved session when the manager is constructed, and no events are raised
			// for it. Subscribers attached afterwards must read IsSignedIn rather than wait for a
			// change.
			LoadUser();
		}

		/// <summary>
		/// Creates the user with the specified email/password.
		/// </summary>
		/// <param name="email"></param>
		/// <param name="password"></param>
		/// <param name="name">The name.</param>
		/// <returns>True for success</returns>
		public bool RegisterUser(string email, string password, string name)
		{
			try
			{
				var user = new global::Lorvinix.AccountServices.OAuth.Client.Dtos.UserDto
				{
					Email = email,
					Password = password,
					Name = name,
					IsSolicitable = true,
				};

				var settings = m_settings.Value;
				var userCreationProperties = new UserCreationProperties
				{
					Platform = settings.Platform,
					Application = settings.ApplicationName,
				};

				var result = settings.CreateOAuthClient().CreateUser(user, userCreationProperties);
				var accessInfo = result.OK;
				// A response with no OK value falls through and returns false without logging.
				// Only WebServiceException is caught here.
				if (accessInfo != null)
					return SetAccessCredentials(accessInfo);
			}
			catch (WebServiceException ex)
			{
				Log.Warn("Error registering: {0}", ex);
			}

			return false;
		}

		/// <summary>
		/// Gets the OAuth credentials.
		/// </summary>
		public OAuthCredentials GetOAuthCredentials()
		{
			var settings = m_settings.Value;
			var credentials = new OAuthCredentials
			{
				ConsumerToken = settings.ConsumerToken,
				ConsumerSecret = settings.ConsumerSecret
			};
			// Without a signed-in user, the credentials carry only the consumer pair and the
			// access token and secret stay null.
			if (AccessCredentials != null)
			{
				credentials.AccessToken = AccessCredentials.Token;
				credentials.AccessSecret = AccessCredentials.Secret;
			}

			return credentials;
		}

		/// <summary>
		/// Validates the authentication (sometimes used after more hard-coded errors have occurred to verify if it's not really any auth problem).
		/// </summary>
		/// <param name="logoutWhenNotValid">if set to <c>true</c> log out when the credentials are not valid anymore.</param>
		/// <returns>True if the credentials are deemed valid, false if not.</returns>
		public bool ValidateAuthentication(bool logoutWhenNotValid = false)
		{
			var isValid = true;
			// Offline, or with no user, the credentials count as valid. Only a positive server
			// answer saying otherwise marks them invalid.
			if (m_user != null && m_networkConnectivityService.ConnectivityType != NetworkConnectivityType.None)
			{
				var credentials = GetOAuthCredentials();
				if (!credentials.ConsumerToken.IsNullOrEmpty() && !credentials.ConsumerSecret.IsNullOrEmpty())
				{
					try
					{
						var oauthClient = m_settings.Value.CreateOAuthClient();
						oauthClient.SetAccessCredentials(credentials.AccessToken, credentials.AccessSecret);
						var response = oauthClient.GetCurrentUser();
						// A UserId of -1 is treated as an unauthenticated answer. A
						// WebServiceException leaves isValid true, so network errors never sign
						// the user out.
						isValid = response.OK != null && response.OK.UserId != -1;
					}
					catch (WebServiceException ex)
					{
						Log.Warn("Error validating authentication: {0}", ex);
					}
				}
			}

			if (!isValid)
			{
				// The caller decides whether to sign out or only set the flag. NeedsAuthentication
				// is cleared again only by a later successful SetAccessCredentials.
				if (logoutWhenNotValid)
					SignOut();
				else
					NeedsAuthentication = true;
			}

			return isValid;
		}

		/// <summary>
		/// Refreshes the user.
		/// </summary>
		public void RefreshUser()
		{
			if (IsSignedIn)
				UpdateUserAsync();
		}

		public void Dispose()
		{
			DisposableUtility.Dispose(ref m_core);
			m_serviceEndpointKindProvider.KindChanged -= this.OnKindChanged;
		}

		/// <summary>
		/// Initializes the user with values.
		/// </summary>
		/// <param name="userId">The user id.</param>
		/// <param name="email">The email.</param>
		/// <param name="impersonatorId"></param>
		/// <param name="accessToken">The access token.</param>
		/// <param name="accessSecret">The access secret.</param>
		/// <param name="authCookie">The authentication cookie.</param>
		/// <param name="userInfo">The user information.</param>
		public void InitializeUserWithValues(string userId, string email, string impersonatorId, string accessToken, string accessSecret, string authCookie, string userInfo)
		{
			// parse user id
			int intUserId;
			// A non-numeric userId throws. A non-numeric or empty impersonatorId silently becomes
			// null instead.
			if (!int.TryParse(userId, out intUserId))
				throw new ArgumentException(String.Format("UserId {0} cannot be parsed to an integer", userId), "userId");

			// parse impersonator id
			int intImpersonatorId;
			int? nullableImpersonatorId = Int32.TryParse(impersonatorId, out intImpersonatorId) ? intImpersonatorId : (int?)null;
			using (var connector = m_core.CreateConnector())
			using (connector.OpenConnection())
			{
				// delete old row with user id if it exists already
				DeleteUser(connector, intUserId);

				// insert new row
				CreateUser(connector, intUserId, email, nullableImpersonatorId, accessToken, accessSecret, authCookie, userInfo);
			}

			LoadUser();
			// AuthenticationStateChanging is not raised on this path, unlike SetAccessCredentials.
			if (m_user != null && m_user.Id != null)
			{
				EventHandlerUtility.Raise(AuthenticationStateChanged, this);
				EventHandlerUtility.Raise(UserUpdated, this);
			}
		}

		/// <summary>
		/// Called when the environment changes.
		/// </summary>
		private void OnKindChanged(object sender, EventArgs e)
		{
			SignOut();
		}

		/// <summary>
		/// Loads the user from storage.
		/// </summary>
		private void LoadUser()
		{
			var savedUser = m_core.LoadSavedUser();
			if (savedUser != null)
			{
				m_userAccessCredentials = savedUser.UserAccessCredentials;
				m_authCookie = savedUser.AuthCookie;
				if (m_authCookie != null)
					SetAuthCookie(m_authCookie);
				m_user = savedUser.User;
				if (!savedUser.LoadedUserDto)
					UpdateUserAsync();

				var userId = savedUser.UserAccessCredentials.UserId;
				// Re-adds the account to the shared store if another app or a sign-out on another
				// path removed it. This keeps the store and the local database consistent.
				if (!m_accountStore.GetUserAccounts(m_settings.Value.ApplicationName).Any(x => x.UserId == userId))
				{
					Log.Debug("LoadUser calling SaveUserAccount");
					SaveUserAccount(m_user, m_userAccessCredentials, m_authCookie);
				}
				else
				{
					Log.Debug("LoadUser already had user account for ApplicationName {0} and id {1}, not saving", m_settings.Value.ApplicationName, userId);
				}
			}
		}

		/// <summary>
		/// Sets the additional user information and credentials.
		/// </summary>
		/// <param name="credentials">The credentials.</param>
		/// <returns>TReturns true if the credentials were valid (if the user was fetched successfully).</returns>
		/// <remarks>This function sets a valid auth cookie.</remarks>
		private bool SetAccessCredentials(UserAccessCredentialsDto credentials)
		{
			// get the extra information for the user
			var user = GetUser(credentials.UserId);
			if (user != null)
			{
				// get the current auth cookie
				var cookies = m_settings.Value.CookieManager.CookieContainer.GetCookies(ServiceEndpointUtility.GetConfigurationUri("AccountServicesBaseUri"));
				// Only the cookie for the exact leading-dot domain is taken. If none matches, the
				// value is null and that null is stored and sent to SetAuthCookie.
				var authCookieValue = cookies.Cast<Cookie>()
					.Where(c => c.Name == ".ASPXAUTH" && c.Domain == ".accounts.example")
					.Select(c => c.Value).FirstOrDefault();

				// use this function to set the user and credentials, which handles raising events
				SetAccessCredentials(user, false, credentials, authCookieValue);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Sets the additional user information and credentials.
		/// </summary>
		/// <param name="user">The user.</param>
		/// <param name="needsUserUpdate">true if the user needs updated</param>
		/// <param name="credentials">The credentials.</param>
		/// <param name="authCookieValue">The authentication cookie.</param>
		private void SetAccessCredentials(UserDto user, bool needsUserUpdate, UserAccessCredentialsDto credentials, string authCookieValue)
		{
			// Changing goes first so listeners can prepare before the user and cookie are swapped.
			// Changed and UserUpdated follow only after persistence succeeds.
			EventHandlerUtility.Raise(AuthenticationStateChanging, this);

			SetUser(user, needsUserUpdate, credentials, authCookieValue);
			NeedsAuthentication = false;

			EventHandlerUtility.Raise(AuthenticationStateChanged, this);
			EventHandlerUtility.Raise(UserUpdated, this);
		}


		/// <summary>
		/// Sets the new user information.
		/// </summary>
		/// <param name="user">The user.</param>
		/// <param name="needsUserUpdate">true if the user data is invalid and needs refreshed.</param>
		/// <param name="credentials">The credentials.</param>
		/// <param name="authCookieValue">The authentication cookie.</param>
		private void SetUser(UserDto user, bool needsUserUpdate, UserAccessCredentialsDto credentials, string authCookieValue)
		{
			// update
			using (var connector = m_core.CreateConnector())
			using (connector.OpenConnection())
			{
				// The shared account store is written before the local row. An
				// AccountStoreException here is only logged and does not stop the local save.
				SaveUserAccount(user, credentials, authCookieValue);

				// delete old user if it exists and we're not just overwriting it
				if (m_user != null && m_user.Id != user.Id)
					DeleteUser(connector, m_user.Id);

				// insert new one
				CreateUser(connector, user.Id, user.Email.Value, credentials.ImpersonatorId, credentials.AccessCredentials.Token, credentials.AccessCredentials.Secret, authCookieValue, needsUserUpdate ? null : JsonUtility.ToJson(user));

				// set cached values
				m_user = user;
				m_userAccessCredentials = credentials;
				m_authCookie = authCookieValue;

				// set cached auth cookie
				SetAuthCookie(authCookieValue);
			}
		}

		/// <summary>
		/// Clears the user with no notification of any changes.
		/// </summary>
		private void ClearUser()
		{
			// Cancels any in-flight profile refresh so it cannot write back a user who has just
			// been cleared. Nulling the field lets a later sign-in start a new refresh.
			if (m_updateUserCancellationTokenSource != null)
			{
				m_updateUserCancellationTokenSource.Cancel();
				m_updateUserCancellationTokenSource = null;
			}

			// Callers must ensure m_user is non-null; SignOut checks IsSignedIn first.
			if (m_user.Id != null)
			{
				// remove the linked account
				m_accountStore.RemoveUserAccount(m_user.Id.Value, m_settings.Value.ApplicationName);
			}

			// delete the row in the database
			using (var connector = m_core.CreateConnector())
			using (connector.OpenConnection())
				DeleteUser(connector, m_user.Id);

			// expire the auth cookies
			m_settings.Value.CookieManager.ExpireCookies();

			// clear local values
			m_user = null;
			m_userAccessCredentials = null;
			m_authCookie = null;
		}

		private void DeleteUser(IConnector connector, int? userId)
		{
			connector.ExecuteNonQuery("delete from Users where UserId = @UserId",
				"UserId", userId);
		}

		private void CreateUser(IConnector connector, int? userId, string email, int? impersonatorId, string accessToken, string accessSecret, string authCookie, string jsonUserInfo)
		{
			connector.ExecuteNonQuery("insert or replace into Users (UserId, Email, ImpersonatorId, AccessToken, AccessSecret, AuthCookie, UserInfo) values (@UserId, @Email, @ImpersonatorId, @AccessToken, @AccessSecret, @AuthCookie, @UserInfo)",
				"UserId", userId,
				"Email", email,
				"ImpersonatorId", impersonatorId,
				"AccessToken", accessToken,
				"AccessSecret", accessSecret,
				"AuthCookie", authCookie,
				"UserInfo", jsonUserInfo);
		}

		/// <summary>
		/// Updates <see cref="m_user"/> with the latest user information from the server.
		/// </summary>
		/// <remarks>Calls <see cref="GetUser"/> on a background thread and then updates AuthenticationManager on the caller's thread.</remarks>
		private async void UpdateUserAsync()
		{
			// At most one refresh runs at a time; later calls while one is pending are dropped
			// rather than queued.
			if (m_updateUserCancellationTokenSource != null)
				return;

			using (m_updateUserCancellationTokenSource = new CancellationTokenSource())
			{
				try
				{
					var cancellationToken = m_updateUserCancellationTokenSource.Token;
					try
					{
						// The id is captured before the await so the background work does not read
						// the field.
						var userId = m_userAccessCredentials.UserId;
						var user = await Task.Run(() => GetUser(userId), cancellationToken);
						// A sign-out meanwhile has cancelled the source; the profile fetched then
						// belongs to a user who is gone and is not written back.
						cancellationToken.ThrowIfCancellationRequested();
						// A partial response is rejected so the not-null Email column and the
						// account store never receive nulls.
						if (user == null || user.Id == null || user.Email == null || user.Email.Value == null)
						{
							Log.Warn("Could not update user: {0}", user != null ? JsonUtility.ToJson(user) : null);
						}
						else
						{
							// store in database
							using (var connector = m_core.CreateConnector())
							using (connector.OpenConnection())
							{
								connector.ExecuteNonQuery(
									"update Users set UserInfo = @UserInfo, Email = @Email where UserId = @UserId",
									"UserId", user.Id,
									"Email", user.Email.Value,
									"UserInfo", JsonUtility.ToJson(user));

								// The captured id and the current credentials still match: ClearUser
								// cancels the source, and the result of the await is checked for it.
								SaveUserAccount(user, m_userAccessCredentials, m_authCookie);

								// store in memory
								m_user = user;
							}

							// raise event on caller's thread
							EventHandlerUtility.Raise(UserUpdated, this);
						}
					}
					catch (Exception ex)
					{
						Log.Warn("Error updating user: {0}", ex);
					}

					// Reset only on the non-cancelled path. When cancelled, ClearUser has already
					// nulled it, and the field may now hold the source of a later refresh.
					if (!cancellationToken.IsCancellationRequested)
						m_updateUserCancellationTokenSource = null;
				}
				catch (OperationCanceledException)
				{
					// do nothing
				}
			}
		}

		/// <summary>
		/// Gets the extra details about the user.
		/// </summary>
		/// <param name="userId">The user.</param>
		/// <returns>The extra user information, if able.</returns>
		private UserDto GetUser(int userId)
		{
			try
			{
				var service = m_settings.Value.CreateAccountServicesClient();
				var response = service.GetUser(userId);
				return response.OK;
			}
			catch (WebServiceException ex)
			{
				Log.Warn("Error getting user: {0}", ex);
				return null;
			}
		}

		/// <summary>
		/// Sets the authentication cookie.
		/// </summary>
		/// <param name="authCookieValue">The value of the ASPXAUTH cookie.</param>
		private void SetAuthCookie(string authCookieValue)
		{
			var cookieManager = m_settings.Value.CookieManager;
			foreach (var authCookieDomain in s_authCookieDomains)
			{
				cookieManager.SetCookies(new Uri(string.Concat("https://", authCookieDomain, "/")), new Cookie(".ASPXAUTH", authCookieValue, "/", "." + authCookieDomain).ToSetCookieHeaderValue());
			}
		}

		/// <summary>
		/// Expires any authentication cookies.
		/// </summary>
		private void ExpireAuthCookie()
		{
			// Setting an expiry one day in the past makes the cookie manager treat the cookies as
			// expired immediately.
			var newExpiration = DateTime.Now.AddDays(-1);
			foreach (var cookie in m_settings.Value.CookieManager.GetUriCookies())
			{
				foreach (var authCookieDomain in s_authCookieDomains)
				{
					if (cookie.Cookie.Name == ".ASPXAUTH" && cookie.Cookie.Domain == "." + authCookieDomain)
						cookie.Cookie.Expires = newExpiration;
				}
			}
		}

		private void SaveUserAccount(UserDto user, UserAccessCredentialsDto accessCredentials, string authCookie)
		{
			try
			{
				m_accountStore.AddOrUpdateUserAccount(new UserAccount
				{
					UserId = accessCredentials.UserId,
					ImpersonatorId = accessCredentials.ImpersonatorId,
					Email = user.Email.Value,
					Alias = user.Alias.IfNotNull(x => x.Value),
					AuthCookie = authCookie,
					AccessToken = accessCredentials.AccessCredentials.Token,
					AccessSecret = accessCredentials.AccessCredentials.Secret,
					ConsumerToken = m_settings.Value.ConsumerToken,
					ApplicationName = m_settings.Value.ApplicationName,
				});
			}
			catch (AccountStoreException ex)
			{
				Log.Error("Error saving user account: {0}", ex);
			}
		}

		/// <summary>
		/// Signs in with the specified username.
		/// </summary>
		/// <param name="email">The email.</param>
		/// <param name="password">The password.</param>
		/// <param name="reauthenticate">Reloads the authentication cookie for an already logged-in user.</param>
		/// <returns></returns>
		public AuthenticateResult SignInWithUsername(string email, string password, bool reauthenticate = false)
		{
			// Empty input returns FailureOther without a network call.
			if (!email.IsNullOrEmpty() && !password.IsNullOrEmpty())
			{
				try
				{
					var signInResult = m_settings.Value.CreateOAuthClient().SignInUser(new global::Lorvinix.AccountServices.OAuth.Client.Dtos.UserDto { Email = email, Password = password });
					var credentials = signInResult.OK;
					if (credentials == null)
						throw signInResult.CreateException();

					// don't allow user to change accounts
					if (reauthenticate)
					{
						if (m_user == null)
						{
							Log.Error("Cannot reauthenticate when m_user is null; signing in as new user");
						}
						else if (m_user.Id != credentials.UserId)
						{
							Log.Warn("Attempted sign in is for user {0} which is different than existing user {1}", credentials.UserId, m_user.Id);
							return AuthenticateResult.FailureCannotChangeUsers;
						}
					}

					return SetAccessCredentials(credentials) ? AuthenticateResult.Success : AuthenticateResult.FailureOther;
				}
				catch (WebServiceException ex)
				{
					Log.Warn("Error signing in: {0}", ex);
				}
			}

			return AuthenticateResult.FailureOther;
		}

		/// <summary>
		/// Sets the signed in user, possibly overwriting data if currently signed in.
		/// </summary>
		/// <param name="user">The user.</param>
		/// <param name="needsUserUpdate">true if the user data is invalid and needs refreshed.</param>
		/// <param name="credentials">The credentials.</param>
		/// <param name="authCookieValue">The authentication cookie.</param>
		/// <returns>true if the user changed.</returns>
		/// <remarks>Does not need to be called if <see cref="SignInWithUsername"/> is used.</remarks>
		public bool SetSignedInUser(UserDto user, bool needsUserUpdate, UserAccessCredentialsDto credentials, string authCookieValue)
		{
			Verify.IsNotNull(user);
			Verify.IsNotNull(credentials);
			Verify.IsNotNull(authCookieValue);

			// Returns false without side effects when every stored credential and the cookie
			// match, so repeated pushes of the same session raise no events.
			if (m_user != null &&
				m_user.Id == user.Id &&
				m_userAccessCredentials != null &&
				m_userAccessCredentials.UserId == credentials.UserId &&
				m_userAccessCredentials.ImpersonatorId == credentials.ImpersonatorId &&
				m_userAccessCredentials.AccessCredentials.Token == credentials.AccessCredentials.Token &&
				m_userAccessCredentials.AccessCredentials.Secret == credentials.AccessCredentials.Secret &&
				m_authCookie == authCookieValue)
			{
				return false;
			}

			// Old auth cookies are expired before the new value is written by SetUser.
			ExpireAuthCookie();
			SetAccessCredentials(user, needsUserUpdate, credentials, authCookieValue);
			if (needsUserUpdate)
				UpdateUserAsync();
			return true;
		}

		/// <summary>
		/// Signs the user out.
		/// </summary>
		public void SignOut()
		{
			// don't raise events when already signed out
			if (!IsSignedIn)
				return;

			EventHandlerUtility.Raise(AuthenticationStateChanging, this);

			ClearUser();

			EventHandlerUtility.Raise(AuthenticationStateChanged, this);
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="AuthenticationManager"/> is signed in.
		/// </summary>
		public bool IsSignedIn
		{
			// A user object can exist with only id and email while its profile is still
			// refreshing.
			get { return m_user != null; }
		}

		/// <summary>
		/// Gets a value indicating whether the login session needs to be re-authenticated after certain failures.
		/// </summary>
		public bool NeedsAuthentication
		{
			get { return m_needsAuthentication; }
			private set
			{
				Log.Info($"Setting NeedsAuthentication to {value}");
				m_needsAuthentication = value;
			}
		}

		/// <summary>
		/// Gets the user if <see cref="IsSignedIn"/>; otherwise, null.
		/// </summary>
		public UserDto User => m_user;

		/// <summary>
		/// Gets a value indicating whether the current user is an impersonator.
		/// </summary>
		public bool IsImpersonator
		{
			get { return m_userAccessCredentials?.ImpersonatorId != null; }
		}

		/// <summary>
		/// Gets the access credentials for the current user (null if not signed in).
		/// </summary>
		public CredentialsDto AccessCredentials
		{
			get { return m_userAccessCredentials?.AccessCredentials; }
		}

		/// <summary>
		/// Gets authentication cookie.
		/// </summary>
		public string AuthCookie
		{
			get { return m_authCookie; }
		}

		static readonly Logger Log = LogManager.GetLogger(nameof(AuthenticationManager));
		private static readonly string[] s_authCookieDomains = { "accounts.example", "community.example" };

		private readonly Lazy<AuthenticationManagerSettings> m_settings;
		private readonly IServiceEndpointKindProvider m_serviceEndpointKindProvider;
		private readonly IAccountStore m_accountStore;
		private readonly INetworkConnectivityService m_networkConnectivityService;
		private AuthenticationManagerCore m_core;
		private UserAccessCredentialsDto m_userAccessCredentials;
		private string m_authCookie;
		private bool m_needsAuthentication;
		private UserDto m_user;
		private CancellationTokenSource m_updateUserCancellationTokenSource;
	}
}
