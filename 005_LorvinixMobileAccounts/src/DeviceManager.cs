/*
 * Keeps this app's device record and application registration on the device service in step with
 * the current device, the signed-in user and the push-notification setting. The last device and
 * registration the service returned are saved in user settings and compared with freshly built
 * ones, so a service call is made only when something differs. DoRegister drives each attempt and
 * is started by Register, sign-in changes, push-setting changes and regained connectivity. The
 * m_isRegistering and m_needsReRegister flags turn overlapping or offline requests into one later
 * retry. Subclasses supply the platform's device details, notification token and unregistration.
 */
using System;
using System.Threading.Tasks;
using Libronix.Utility;
using Libronix.Utility.IfNotNull;
using Libronix.Utility.Json;
using Libronix.Utility.Logging;
using Lorvinix.DeviceServices.Client;
using Lorvinix.DeviceServices.Client.Response;
using Lorvinix.DeviceServices.Client.Response.Devices;
using Lorvinix.DeviceServices.Client.Response.Registrations;
using Lorvinix.DeviceServices.Models;

namespace Lorvinix.Mobile.Accounts
{
    public abstract class DeviceManager : NotifyPropertyChangedBase
    {
        /// <summary>
        /// The device and registration DTOs go to user settings, while the token keys and the push
        /// flag below go to device settings.
        /// </summary>
        private const string c_deviceKey = "DeviceServicesDevice";
        private const string c_registrationKey = "DeviceServicesRegistration";
        private const string c_deviceTokenKey = "DeviceServicesNotificationToken";
        private const string c_deviceTokenAppVersionKey = "DeviceServicesNotificationTokenAppVersion";
        private const string c_pushNotificationsSettingKey = "PushNotifications";
        /// <summary>
        /// With nothing stored, push notifications count as enabled.
        /// </summary>
        private const bool c_pushNotificationsSettingDefaultValue = true;

        public static readonly string PushNotificationsEnabledProperty = "PushNotificationsEnabled";
        public static readonly string RemoteNotificationRegistrationSuccessProperty = "RemoteNotificationRegistrationSuccess";
        /// <summary>
        /// Compared against PropertyChanged names from the connectivity service; only this name
        /// triggers a connectivity update.
        /// </summary>
        private static readonly string s_connectivityTypePropertyName = "ConnectivityType";

        private readonly ServiceClientFactory m_serviceClientFactory;
        private readonly AuthenticationManager m_authenticationManager;
        private readonly UserSettings m_userSettings;
        private readonly DeviceSettings m_deviceSettings;
        private readonly ApplicationInfo m_applicationInfo;
        private readonly INetworkConnectivityService m_connectivityService;
        /// <summary>
        /// Id of the last registration loaded from settings or returned by the service; read and
        /// written only through RegistrationId, under m_registrationIdLock.
        /// </summary>
        private string m_registrationId;
        /// <summary>
        /// True while a DoRegister attempt is between its guard checks and its finally block.
        /// </summary>
        private bool m_isRegistering;
        /// <summary>
        /// Set when an attempt was skipped or ended without an expected token. DoRegister at its
        /// end and SetConnectivityType read it to start another attempt.
        /// </summary>
        private bool m_needsReRegister;
        private bool m_remoteNotificationRegistrationSuccess;
        /// <summary>
        /// Starts false; the constructor's SetConnectivityType call sets the real state.
        /// </summary>
        private bool m_hasNetworkConnectivity;

        private static readonly Logger Log = LogManager.GetLogger(nameof(DeviceManager));
        private readonly object m_registrationIdLock = new object();

        protected DeviceManager(ServiceClientFactory serviceClientFactory, AuthenticationManager authenticationManager,
            UserSettings userSettings, DeviceSettings deviceSettings, ApplicationInfo applicationInfo,
            INetworkConnectivityService connectivityService)
        {
            m_serviceClientFactory = serviceClientFactory;
            m_authenticationManager = authenticationManager;
            m_userSettings = userSettings;
            m_deviceSettings = deviceSettings;
            m_applicationInfo = applicationInfo;
            m_remoteNotificationRegistrationSuccess = false;

            // Seeds RegistrationId from the saved registration so it is available before any
            // network call.
            var registration = LoadRegistration();
            if (registration != null)
                RegistrationId = registration.Id;

            m_connectivityService = connectivityService;
            // Runs before the handler is attached, to set m_hasNetworkConnectivity. Worked case:
            // when connected, the value moves from false to true, but m_needsReRegister is still
            // false, so the constructor starts no registration.
            SetConnectivityType(m_connectivityService.ConnectivityType);
            m_connectivityService.PropertyChanged += OnConnectivityServicePropertyChanged;
        }

        public abstract bool DeviceSupportsRemoteNotifications();

        public abstract bool DeviceSettingsAllowRemoteNotifications();

        protected abstract DeviceDto GetCurrentDevice();

        protected abstract Task<NotificationTokenInfo> GetNotificationToken();

        protected abstract Task UnregisterForNotifications();

        public string RegistrationId
        {
            get
            {
                lock (m_registrationIdLock)
                {
                    return m_registrationId;
                }
            }
            private set
            {
                lock (m_registrationIdLock)
                {
                    m_registrationId = value;
                }
            }
        }

        /// <summary>
        /// Read from device settings on each access, so it reflects
        /// SetPushNotificationsEnabledAsync at once.
        /// </summary>
        public bool PushNotificationsEnabled => m_deviceSettings.GetBoolValue(c_pushNotificationsSettingKey, c_pushNotificationsSettingDefaultValue);

        public bool RemoteNotificationRegistrationSuccess
        {
            get { return m_remoteNotificationRegistrationSuccess; }
            private set
            {
                Log.Info("Setting {0} old {1} new {2}", RemoteNotificationRegistrationSuccessProperty, m_remoteNotificationRegistrationSuccess, value);
                // Every assignment is logged, but listeners hear only about a real change.
                if (m_remoteNotificationRegistrationSuccess != value)
                {
                    m_remoteNotificationRegistrationSuccess = value;
                    RaisePropertyChanged(RemoteNotificationRegistrationSuccessProperty);
                }
            }
        }
        
        public async Task Register()
        {
            // Subscribes on every call, so later sign-ins and sign-outs update the registration;
            // removing first keeps repeated calls from adding duplicate handlers.
            m_authenticationManager.AuthenticationStateChanged -= OnAuthenticationStateChange;
            m_authenticationManager.AuthenticationStateChanged += OnAuthenticationStateChange;
            // When signed out, the first registration waits until OnAuthenticationStateChange sees
            // a sign-in.
            if (m_authenticationManager.IsSignedIn)
            {
                await DoRegister();
            }
            else
            {
                Log.Debug("Deferring device registration until user is authenticated");
            }
        }

        /// <summary>
        /// The caller does not wait for the setting change or for any registration it starts.
        /// </summary>
        public async void SetPushNotificationsEnabled(bool enabled)
        {
            await SetPushNotificationsEnabledAsync(enabled);
        }

        protected NotificationTokenInfo LoadNotificationToken()
        {
            // Always returns an object; when nothing was saved, both fields are null.
            return new NotificationTokenInfo()
            {
                Token = m_deviceSettings.GetStringValue(c_deviceTokenKey, null),
                RegisteredAppVersion = m_deviceSettings.GetStringValue(c_deviceTokenAppVersionKey, null),
            };
        }

        protected void SaveNotificationToken(NotificationTokenInfo token)
        {
            m_deviceSettings.SetStringValue(c_deviceTokenKey, token.Token);
            m_deviceSettings.SetStringValue(c_deviceTokenAppVersionKey, token.RegisteredAppVersion);
        }

        protected DeviceDto LoadDevice()
        {
            // Null when no device has been saved.
            return m_userSettings.GetValue<DeviceDto>(c_deviceKey, null);
        }

        private async void OnAuthenticationStateChange(object sender, EventArgs e)
        {
            if (m_authenticationManager.IsSignedIn)
            {
                await DoRegister();
            }
            else
            {
                await UnregisterForNotifications();
                // Dropped on sign-out so a retry queued during the signed-in session is not
                // carried over.
                m_needsReRegister = false;
            }
        }

        private async Task DoRegister()
        {
            // A request that arrives mid-attempt is not run in parallel. It sets
            // m_needsReRegister, and the running attempt repeats once it finishes.
            if (m_isRegistering)
            {
                Log.Info("Already registering, will retry when done");
                m_needsReRegister = true;
                return;
            }
            // An offline request likewise becomes a pending retry, which SetConnectivityType
            // starts when connectivity returns while signed in.
            if (!m_hasNetworkConnectivity)
            {
                Log.Info("Waiting for internet to attempt device registration");
                m_needsReRegister = true;
                return;
            }
            m_isRegistering = true;
            m_needsReRegister = false;
            // Cleared up front so listeners see no success until this attempt's outcome is known.
            RemoteNotificationRegistrationSuccess = false;

            RegistrationDto registration = null;

            try
            {
                Log.Info("Registering device/application");

                DeviceDto device;
                // The device must exist first because the registration is keyed by the device's
                // service id. A step returning null skips the rest. Service errors thrown by the
                // create and edit helpers land in the catch below, and any other exception type
                // propagates after the finally.
                if ((device = await CreateOrUpdateDevice()) == null)
                {
                    Log.Warn("Failed to create or update device");
                }
                else if ((registration = await CreateOrUpdateRegistration(device.Id)) == null)
                {
                    Log.Warn("Failed to create or update registration");
                }
                else
                {
                    RegistrationId = registration.Id;
                }
            }
            catch (Libronix.Utility.Net.WebServiceException exception)
            {
                Log.Warn("Error registering device/application: {0}", exception);
            }
            finally
            {
                // Cleared before the retry check so the recursive DoRegister call is not rejected
                // as already registering, and also when another exception ends the attempt.
                m_isRegistering = false;
            }

            // A request that came in during this attempt is served now by a fresh attempt, which
            // re-reads settings and state.
            if (m_needsReRegister)
            {
                await DoRegister();
            }
            else
            {
                // don't update this value if we need to re-register
                if (m_authenticationManager.IsSignedIn &&
                    (registration == null || (registration.NotificationToken == null && PushNotificationsEnabled &&
                                              m_applicationInfo.SupportsRemoteNotification &&
                                              DeviceSupportsRemoteNotifications())))
                {
                    // notification token is null even though we expect it to be set, re-register when we get one
                    RemoteNotificationRegistrationSuccess = false;
                    // Nothing retries at once. SetConnectivityType picks this flag up on the next
                    // connectivity transition while signed in, and any new DoRegister clears it
                    // when it starts.
                    m_needsReRegister = true;
                }
                else
                {
                    // Reached when signed out, or when a registration exists and either has a
                    // token or needs none because push is off or unsupported. Example: with push
                    // disabled, a registration with a null token counts as success.
                    RemoteNotificationRegistrationSuccess = true;
                }
            }
        }

        private Task<DeviceDto> CreateOrUpdateDevice()
        {
            // Runs on the thread pool because the create and edit helpers make blocking service
            // calls.
            return Task.Run(() =>
            {
                var savedDevice = LoadDevice();
                var currentDevice = GetCurrentDevice();

                // Only platform, model, hardware id, name and operating system are compared, so an
                // unchanged device makes no service call and the saved copy is returned. If
                // GetCurrentDevice returns null and nothing is saved, the pair counts as equal and
                // null comes back, which DoRegister logs as a failure.
                if (!AreEquivalent(savedDevice, currentDevice))
                {
                    // Worked value: a user id of 42 becomes "42", and a null id becomes "-1".
                    currentDevice.UserId = StringUtility.FormatInvariant("{0}", m_authenticationManager.User.Id ?? -1);

                    DeviceDto registeredDevice;
                    // A saved device without a service id is created anew; otherwise the saved id
                    // is edited.
                    if (savedDevice?.Id == null)
                    {
                        registeredDevice = CreateDevice(currentDevice);
                    }
                    else
                    {
                        registeredDevice = UpdateDevice(savedDevice.Id, currentDevice);
                    }
                    if (registeredDevice != null)
                    {
                        // The service's copy, not the locally built one, is saved and becomes the
                        // baseline for the next comparison.
                        SaveDevice(registeredDevice);
                        savedDevice = registeredDevice;

                        Log.Info("Registered device \"{0}\" with id {1}", registeredDevice.Name, registeredDevice.Id);
                    }
                }

                return savedDevice;
            });
        }

        private Task<RegistrationDto> CreateOrUpdateRegistration(string deviceId)
        {
            // Uses an async lambda because building the current registration awaits the platform
            // token.
            return Task.Run(async () =>
            {
                var savedRegistration = LoadRegistration();
                var currentRegistration = await GetCurrentRegistration(deviceId);

                // Any change of version, device id or token makes the two differ. Example: turning
                // push off gives a null token, which differs from a saved token, so an update is
                // sent.
                if (!AreEquivalent(savedRegistration, currentRegistration))
                {
                    RegistrationDto registeredRegistration;
                    if (savedRegistration?.Id == null)
                    {
                        registeredRegistration = CreateRegistration(currentRegistration);
                    }
                    else
                    {
                        string registrationId = savedRegistration.Id;
                        // On update only the version and token are sent. Application and device id
                        // are cleared on this local copy after the comparison, so they don't
                        // affect it.
                        currentRegistration.Application = null;
                        currentRegistration.DeviceId = null;
                        registeredRegistration = UpdateRegistration(registrationId, currentRegistration);
                    }
                    if (registeredRegistration != null)
                    {
                        SaveRegistration(registeredRegistration);
                        savedRegistration = registeredRegistration;
                        
                        Log.Info("Registered application with id {0}", registeredRegistration.Id);
                    }
                }

                return savedRegistration;
            });
        }

        private async Task<RegistrationDto> GetCurrentRegistration(string deviceId)
        {
            NotificationTokenInfo token = null;
            // The platform token is requested only when push is enabled and both the app and the
            // device support remote notifications; otherwise the registration carries a null
            // token.
            if (PushNotificationsEnabled && m_applicationInfo.SupportsRemoteNotification && DeviceSupportsRemoteNotifications())
            {
                token = await GetNotificationToken();
            }

            return new RegistrationDto()
            {
                Application = m_applicationInfo.ApplicationName.ToLowerInvariant(),
                ApplicationVersion = m_applicationInfo.ApplicationVersion,
                DeviceId = deviceId,
                NotificationToken = token.IfNotNull(x => x.Token)
            };
        }

        private void SaveDevice(DeviceDto device)
        {
            m_userSettings.SetValue<DeviceDto>(c_deviceKey, device);
        }

        private RegistrationDto LoadRegistration()
        {
            return m_userSettings.GetValue<RegistrationDto>(c_registrationKey, null);
        }

        private void SaveRegistration(RegistrationDto registration)
        {
            m_userSettings.SetValue<RegistrationDto>(c_registrationKey, registration);
        }

        private async Task SetPushNotificationsEnabledAsync(bool enabled)
        {
            bool currentValue = PushNotificationsEnabled;
            Log.Info("Setting {0} old {1} new {2}", PushNotificationsEnabledProperty, currentValue, enabled);
            if (enabled == currentValue) // don't re-register if they set it to the same value
            {
                // Same value: nothing is stored, raised or re-registered.
                return;
            }

            m_deviceSettings.SetBoolValue(c_pushNotificationsSettingKey, enabled);
            RaisePropertyChanged(PushNotificationsEnabledProperty);
            // Success stays false until the re-registration below completes.
            RemoteNotificationRegistrationSuccess = false;
            
            if (!enabled)
            {
                // Disabling unregisters on the platform first, and the DoRegister that follows
                // then sends the registration with a null token.
                await UnregisterForNotifications();
            }

            if (m_authenticationManager.IsSignedIn)
            {
                await DoRegister();
            }
            else
            {
                Log.Debug("Deferring push notification change until user is authenticated");
            }
        }

        private void OnConnectivityServicePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == s_connectivityTypePropertyName)
            {
                SetConnectivityType(m_connectivityService.ConnectivityType);
            }
        }

        /// <summary>
        /// Only transitions matter. Going offline just records the state, while moving from None to
        /// any other type starts DoRegister when signed in with a retry pending.
        /// </summary>
        private async void SetConnectivityType(NetworkConnectivityType connectivityType)
        {
            var isConnected = connectivityType != NetworkConnectivityType.None;
            if (isConnected != m_hasNetworkConnectivity)
            {
                m_hasNetworkConnectivity = isConnected;
                if (m_authenticationManager.IsSignedIn && m_needsReRegister)
                {
                    await DoRegister();
                }
            }
        }

        private DeviceDto UpdateDevice(string deviceId, DeviceDto device)
        {
            // Builds a new client on each call, carrying ServiceClientFactory's per-request
            // authorization header.
            var client = m_serviceClientFactory.CreateDeviceServicesClient();
            // Mutates the caller's DTO: the saved id is set, and model and platform are cleared
            // before sending.
            device.Id = deviceId;
            device.Model = null;
            device.Platform = null;

            Log.Debug("Updating device: {0}", JsonUtility.ToJson(device));
            var response = client.Devices.Edit(deviceId, device);
            AuthenticationLostUtility.ValidateAuthentication(response);

            var updatedDevice = response.OK;
            if (updatedDevice == null)
            {
                // A missing OK body becomes a thrown WebServiceException, which DoRegister catches
                // and logs.
                throw CreateException(response);
            }

            return updatedDevice;
        }

        private DeviceDto CreateDevice(DeviceDto device)
        {
            var client = m_serviceClientFactory.CreateDeviceServicesClient();
            Log.Debug("Creating device: {0}", JsonUtility.ToJson(device));
            
            var response = client.Devices.Create(device);
            AuthenticationLostUtility.ValidateAuthentication(response);

            // Either a Created or an OK body counts as success.
            var newDevice = response.Created ?? response.OK;
            if (newDevice == null)
            {
                throw CreateException(response);
            }

            return newDevice;
        }

        private RegistrationDto UpdateRegistration(string registrationId, RegistrationDto registration)
        {
            var client = m_serviceClientFactory.CreateDeviceServicesClient();
            Log.Debug("Updating registration: {0}", JsonUtility.ToJson(registration));

            var response = client.Registrations.Edit(registrationId, registration);
            AuthenticationLostUtility.ValidateAuthentication(response);

            var updatedRegistration = response.OK;
            if (updatedRegistration == null)
            {
                throw CreateException(response);
            }

            return updatedRegistration;
        }

        private RegistrationDto CreateRegistration(RegistrationDto registration)
        {
            var client = m_serviceClientFactory.CreateDeviceServicesClient();
            Log.Debug("Creating registration: {0}", JsonUtility.ToJson(registration));

            var response = client.Registrations.Create(registration);
            AuthenticationLostUtility.ValidateAuthentication(response);

            var newRegistration = response.Created ?? response.OK;
            if (newRegistration == null)
            {
                throw CreateException(response);
            }

            return newRegistration;
        }

        private static Libronix.Utility.Net.WebServiceException CreateException(DeviceServicesResponseBase response)
        {
            // The first non-null error body in this fixed order supplies the message; with none,
            // the message is null.
            var error = response.BadRequest ?? response.Conflict ?? response.Forbidden ?? response.InternalServerError ?? response.MethodNotAllowed ?? response.NotFound ?? response.ServiceUnavailable;
            var message = error?.Message;
            return response.CreateException(message);
        }

        private static bool AreEquivalent(DeviceDto device1, DeviceDto device2)
        {
            // Reference equality, including both null, counts as equivalent. Id and UserId never
            // take part in the comparison.
            if (device1 == device2)
            {
                return true;
            }

            if (device1 == null || device2 == null)
            {
                return false;
            }

            return object.Equals(device1.Platform, device2.Platform) &&
                object.Equals(device1.Model, device2.Model) &&
                object.Equals(device1.HardwareId, device2.HardwareId) &&
                object.Equals(device1.Name, device2.Name) &&
                object.Equals(device1.OperatingSystem, device2.OperatingSystem);
        }

        private static bool AreEquivalent(RegistrationDto registration1, RegistrationDto registration2)
        {
            if (registration1 == registration2)
            {
                return true;
            }

            if (registration1 == null || registration2 == null)
            {
                return false;
            }

            // The registration Id is not compared, only application, version, device id and token.
            return object.Equals(registration1.Application, registration2.Application) &&
                object.Equals(registration1.ApplicationVersion, registration2.ApplicationVersion) &&
                object.Equals(registration1.DeviceId, registration2.DeviceId) &&
                object.Equals(registration1.NotificationToken, registration2.NotificationToken);
        }
    }
}
