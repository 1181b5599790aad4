namespace Lorvinix.Mobile.Accounts.ViewModels.Android.Reauthentication
{
    using global::Android.App;
    using global::Android.Content;
    using MvvmCross;
    using global::Android.Support.V4.Content;
    using MvvmCross.Base;

    /// <summary>
    /// Implements an Android user reauthentication service.
    /// </summary>
    public class AndroidUserReauthenticationService : IUserReauthenticationService
    {
        /// <summary>
        /// The authentication manager.
        /// </summary>
        private readonly AuthenticationManager m_authenticationManager;
        
        /// <summary>
        /// The action to broadcast to request reauthentication.
        /// </summary>
        public static readonly string ActionReauthenticate = typeof(AndroidUserReauthenticationService).Namespace + ".Reauthenticate";

        /// <summary>
        /// Initializes a new instance of the <see cref="AndroidUserReauthenticationService" /> class.
        /// </summary>
        /// <param name="authenticationManager">The authentication manager.</param>
        public AndroidUserReauthenticationService(AuthenticationManager authenticationManager)
        {
            m_authenticationManager = authenticationManager;
        }

        /// <summary>
        /// Gets a value indicating whether the user is signed in.
        /// </summary>
        public bool IsSignedIn => m_authenticationManager.IsSignedIn;

        /// <summary>
        /// Broadcasts a reauthentication request on the main thread.
        /// </summary>
        public void Reauthenticate()
        {
            // The broadcast is sent from the main thread no matter which thread asked, and the
            // caller does not wait for it to be delivered.
            Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>().ExecuteOnMainThreadAsync(() =>
            {
                // The local broadcast stays inside this app's process.
                LocalBroadcastManager.GetInstance(Application.Context)
                                     .SendBroadcast(new Intent(ActionReauthenticate));
            });
        }
    }
}
