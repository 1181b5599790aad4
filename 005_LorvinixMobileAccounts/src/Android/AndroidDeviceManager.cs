using System;
using System.Linq;
using System.Threading.Tasks;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Lorvinix.DeviceServices.Client;
using Lorvinix.DeviceServices.Models;
using Lorvinix.Mobile.Android.PushNotifications;
using Libronix.Utility.Logging;

using Java.Util;
using System.Threading;
using Libronix.Utility;
using Libronix.Utility.IfNotNull;

namespace Lorvinix.Mobile.Accounts.Android
{
    /// <summary>
    /// <inheritdoc cref="DeviceManager"/>
    /// </summary>
    public class AndroidDeviceManager : DeviceManager
    {
        private const string c_preferencesName = "AndroidDeviceManager";
        private const string c_preferenceKeyHardwareUuid = "HardwareUuid";
        private static readonly Logger Log = LogManager.GetLogger(typeof(AndroidDeviceManager).Name);

        /// <summary>
        /// An incorrect value that has been returned as Android ID on various emulators.
        /// </summary>
        private const string c_corruptAndroidId = "9774d56d682e549c";

        private readonly ApplicationInfo m_applicationInfo;
        private readonly PushNotificationManager m_pushNotificationManager;
        private NotificationTokenInfo m_notificationToken;
        private bool m_needsTokenRecheck;
        private string m_deviceUuidString;
        private readonly object m_notificationTokenLock = new object();

        /// <param name="pushNotificationManager">A shared reference to the push notification manager</param>
        /// <inheritdoc/>
        public AndroidDeviceManager(ServiceClientFactory serviceClientFactory,
                                    AuthenticationManager authenticationManager,
                                    UserSettings userSettings,
                                    DeviceSettings deviceSettings,
                                    ApplicationInfo applicationInfo,
                                    INetworkConnectivityService networkConnectivityService,
                                    PushNotificationManager pushNotificationManager)
            : base(serviceClientFactory, authenticationManager, userSettings, deviceSettings, applicationInfo, networkConnectivityService)
        {
            m_applicationInfo = applicationInfo;
            m_pushNotificationManager = pushNotificationManager;

            // Cache the latest download from disk for future use
            InitNotificationToken();
        }

        /// <summary>
        /// Delete saved notification token and request a new one
        /// </summary>
        public void ResetNotificationToken()
        {
            // Order matters: the stored token must be emptied first, or InitNotificationToken
            // would reload the old token and skip the recheck.
            DeleteNotificationToken();
            InitNotificationToken();
        }

        protected override DeviceDto GetCurrentDevice() =>
            new DeviceDto()
            {
                Platform = "android",
                Model = Build.Model,
                HardwareId = GetSecureHardwareIdString(),
                Name = $"{Build.Brand} {Build.Model}",
                OperatingSystem = $"{Build.VERSION.SdkInt}",
            };

        public override bool DeviceSupportsRemoteNotifications()
        {
            return m_pushNotificationManager.IsSupported();
        }

        public override bool DeviceSettingsAllowRemoteNotifications()
        {
            return true;
        }

        protected override async Task<NotificationTokenInfo> GetNotificationToken()
        {
            // The registration runs on a pool thread and holds m_notificationTokenLock for its
            // whole wait, so concurrent callers queue behind one registration instead of starting
            // several.
            return await Task.Run(() =>
            {
                lock (m_notificationTokenLock)
                {
                    if (!m_needsTokenRecheck)
                    {
                        Log.Debug($"Returning loaded notification token 20c {m_notificationToken.Token?.Substring(0, 20)}");
                        return m_notificationToken;
                    }

                    Log.Debug("Attempting to initiate notification registration");
                    var registrationMonitor = new object();
                    // The local monitor is taken before subscribing and before starting
                    // registration, so a completion raised on another thread blocks in the handler
                    // until Monitor.Wait releases it and cannot pulse before anyone waits.
                    lock (registrationMonitor)
                    {
                        EventHandler<PushNotificationRegistrationEventArgs> onRegistrationComplete = (sender, args) =>
                        {
                            lock (registrationMonitor)
                            {
                                if (args.Success)
                                {
                                    m_needsTokenRecheck = false;
                                    m_notificationToken = new NotificationTokenInfo
                                    {
                                        Token = args.NotificationToken,
                                        RegisteredAppVersion = m_applicationInfo.ApplicationVersion
                                    };
                                    SaveNotificationToken(m_notificationToken);
                                    Log.Debug($"Saving notification token 20c {m_notificationToken.Token?.Substring(0, 20)}");
                                }
                                Log.Debug("Pulsing lock");
                                // Pulses on failure too, so the waiting thread wakes either way
                                // and returns the previous token when registration fails.
                                Monitor.PulseAll(registrationMonitor);
                            }
                        };
                        m_pushNotificationManager.RegistrationCompleted += onRegistrationComplete;

                        // m_pushNotificationManager.RegisterPushService blocks if too many threads try to
                        // initialize push at once. The iOS implementation returns false in this case, so we do the same here.
                        if (m_pushNotificationManager.RegisterPushServiceAsync())
                        {
                            Log.Debug("Waiting for notification registration to complete");
                            // Waits with no timeout; if RegistrationCompleted is never raised,
                            // this thread and every later caller blocked on
                            // m_notificationTokenLock stay blocked.
                            Monitor.Wait(registrationMonitor);
                            Log.Debug("Notification registration complete");
                        }
                        else
                        {
                            Log.Debug("Could not initiate notification registration");
                        }
                        // Unsubscribes after a completed wait, and also when
                        // RegisterPushServiceAsync returns false.
                        m_pushNotificationManager.RegistrationCompleted -= onRegistrationComplete;
                    }
                    // Still the loaded token when registration was not started or failed, with
                    // m_needsTokenRecheck left true so the next call tries again.
                    return m_notificationToken;
                }
            });
        }

        protected override async Task UnregisterForNotifications()
        {
            // We always (re)register on launch, so we needn't unregister to clear notifications
        }

        private void InitNotificationToken()
        {
            lock (m_notificationTokenLock)
            {
                m_notificationToken = LoadNotificationToken();
                // A recheck is needed when no token was stored or the stored one was registered by a
                // different app version, so an upgrade always registers again.
                m_needsTokenRecheck = m_notificationToken.Token == null || m_notificationToken.RegisteredAppVersion != m_applicationInfo.ApplicationVersion;
            }
        }

        /// <summary>
        /// Delete stored notification token
        /// </summary>
        private void DeleteNotificationToken()
        {
            lock (m_notificationTokenLock)
            {
                // Writes the empty token rather than removing the entry; InitNotificationToken
                // then sees a null Token and sets the recheck flag.
                SaveNotificationToken(NotificationTokenInfo.Empty);
            }
        }

        /// <summary>
        /// Prefer calling this function to returning the raw device ID. It returns the hashed
        /// device id in the cases that the raw value is known to violate our privacy policy. 
        /// </summary>
        private string GetSecureHardwareIdString()
        {
            // Double-checked caching: the lock-free read serves the common case, and the second
            // check under the lock keeps concurrent first callers from loading twice.
            if (m_deviceUuidString != null)
                return m_deviceUuidString;
            lock (this)
            {
                if (m_deviceUuidString == null)
                    m_deviceUuidString = LoadSecureHardwareIdString();
                return m_deviceUuidString;
            }
        }

        private string LoadSecureHardwareIdString()
        {
            // First attempt to read from our app-cache
            var prefs = Application.Context.GetSharedPreferences(c_preferencesName, FileCreationMode.Private);
            // A saved value takes precedence, so the ID stays stable across launches even if the
            // Android ID later changes.
            string result = GetHardwareUuidFromPrefs(prefs);
            if (result != null)
                return result;

            // This value is cached in case something goes wrong, but typically very fast
            var androidId = global::Android.Provider.Settings.Secure.GetString(Application.Context.ContentResolver, global::Android.Provider.Settings.Secure.AndroidId);
            // The raw Android ID is never sent; it is turned into a name-based UUID, which gives
            // the same UUID for the same Android ID on every run.
            result = androidId.IfNotNull((x) => UUID.NameUUIDFromBytes(Encoding.UTF8.GetBytes(x)).ToString());
            // The known bad value is only logged and not used, so devices reporting it do not
            // share one hardware ID but get a random one below.
            if (c_corruptAndroidId == androidId)
                Log.Error("This device has the poisoned Android Device ID!");
            else if (androidId != null)
            {
                Log.Info("Using system device id");
                SaveHardwareUuidToPrefs(prefs, result);
                return result;
            }


            // If we hit here, we couldn't get the hardware UUID, so generate a random one
            Log.Warn("AndroidId was null or bad -- this should only happen on emulators! Will generate a new one anyway...");
            Log.Info("Creating new device id");
            // A random UUID is persisted so later launches reuse it; clearing app data gives the
            // device a new ID.
            result = UUID.RandomUUID().ToString();
            SaveHardwareUuidToPrefs(prefs, result);
            return result;
        }

        private static string GetHardwareUuidFromPrefs(ISharedPreferences prefs) => prefs.GetString(c_preferenceKeyHardwareUuid, null);

        /// <summary>
        /// Commit writes synchronously, so the ID is stored before it is returned.
        /// </summary>
        private static void SaveHardwareUuidToPrefs(ISharedPreferences prefs, string uuidString) => prefs.Edit().PutString(c_preferenceKeyHardwareUuid, uuidString).Commit();
    }
}
