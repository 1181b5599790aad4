/*
 * Runs a repeating update check, with a five-minute interval passed to RepeatingJob. Each run asks
 * the installer whether the platform can install updates at all and stops the job if not.
 * Otherwise it fetches the channel manifest through UpdateServiceClient and keeps entries newer
 * than the running app version that the installer accepts. It then raises UpdateAvailable with the
 * highest-versioned entry. The channel name is kept in a field and persisted to device settings
 * under one lock, defaulting to "stable".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Libronix.Utility;
using Libronix.Utility.Logging;
using Libronix.Utility.Net;

namespace Lorvinix.Mobile.Update
{
    /// <summary>
    /// Manages application updates
    /// </summary>
    public sealed class UpdateManager : RepeatingJob
    {
        private static readonly Logger Log = LogManager.GetLogger(typeof(UpdateManager).Name);
        /// <summary>
        /// Device-settings key under which the selected channel name is persisted.
        /// </summary>
        private const string UpdateManagerChannelKey = "UpdateManagerChannel";
        private readonly UpdateInstaller m_installer;
        private readonly DeviceSettings m_deviceSettings;
        private readonly ApplicationInfo m_appInfo;
        private readonly UpdateServiceClient m_serviceClient;
        private readonly object m_channelLockObject = new object();
        private string m_channel;

        /// <summary>
        /// Create a new instance of an UpdateManager
        /// </summary>
        public UpdateManager(UpdateInstaller installer, DeviceSettings deviceSettings, ApplicationInfo appInfo)
            : base(TimeSpan.FromMinutes(5))
        {
            m_installer = installer;
            m_deviceSettings = deviceSettings;
            m_appInfo = appInfo;
            // The {channel} placeholder is filled per request by UpdateServiceClient.GetChannel;
            // for app name "Reader" and channel "beta" this yields the base URI followed by
            // "Mobile/Reader/beta/channel.json".
            m_serviceClient = new UpdateServiceClient(ServiceEndpointUtility.GetConfigurationUri("UpdatesBaseUri").AbsoluteUri + "Mobile/" + appInfo.ApplicationName + "/{channel}/channel.json");
        }

        /// <summary>
        /// Raised when an update is available
        /// </summary>
        public event EventHandler<EntryDto> UpdateAvailable;

        /// <summary>
        /// Get or set the channel for this update manager.
        /// </summary>
        public string Channel
        {
            get
            {
                // Until the setter runs, the field is null, so each read goes to device settings
                // and falls back to "stable".
                lock (m_channelLockObject)
                    return m_channel ?? m_deviceSettings.GetStringValue(UpdateManagerChannelKey, "stable");
            }

            set
            {
                lock (m_channelLockObject)
                {
                    // Field and stored setting are updated under the same lock, so a concurrent
                    // getter never sees one changed without the other.
                    m_channel = value;
                    m_deviceSettings.SetStringValue(UpdateManagerChannelKey, m_channel);
                }
            }
        }

        /// <summary>
        /// Trigger an update check to run soon by restarting the job.
        /// </summary>
        public async Task UpdateSoon()
        {
            // Stopping then starting restarts the job, which is how a check is brought forward.
            await Stop();
            await Start();
        }

        /// <summary>
        /// Install a new update for a specified entry
        /// </summary>
        public async Task InstallUpdate(EntryDto entry)
        {
            Log.Info("Installing update: {0}", entry.Version);
            // The installer throws ArgumentException if the entry has no asset for its platform or
            // fails its platform check.
            await m_installer.InstallUpdate(entry);
        }

        /// <summary>
        /// Run the update check.
        /// </summary>
        protected override async Task Run(CancellationToken token)
        {
            Log.Info($"Checking if platform can install updates.");
            bool canInstall = await m_installer.CanInstallUpdates();
            if (!canInstall)
            {
                Log.Info("Platform says it cannot install updates, stopping updates.");
                // Stopping from inside Run ends the repeating checks; they resume only after Start
                // or UpdateSoon.
                await Stop();
                return;
            }

            // Read once so the log line and the request use the same channel even if the setter
            // runs meanwhile.
            string channel = Channel;
            Log.Info("Checking for update on channel {0}.", channel);
            ChannelDto channelInfo = null;
            try
            {
                channelInfo = await m_serviceClient.GetChannel(channel);
            }
            catch (WebServiceException exc)
            {
                // Only WebServiceException is caught; channelInfo stays null and this run ends
                // without raising anything.
                Log.Warn("Error getting channel info: {0}", exc);
            }
            if (channelInfo != null)
            {
                ReadOnlyCollection<EntryDto> updates = AvailableUpdateEntries(channelInfo);

                if (updates.Count > 0)
                {
                    Log.Info("Updates available");

                    if (UpdateAvailable != null)
                    {
                        // Every entry here passed HasUpdate, so its version parses; Version
                        // ordering ranks "2.10.0" above "2.1.0", unlike plain string order.
                        EntryDto firstUpdate = updates.OrderByDescending(x => x.Version, Comparer<string>.Create(CompareVersions)).First();
                        UpdateAvailable(this, firstUpdate);
                    }
                }
                else
                {
                    Log.Info("No updates available");
                }
            }
        }

        private ReadOnlyCollection<EntryDto> AvailableUpdateEntries(ChannelDto channel)
        {
            // filter updates by those we can install

            return channel.Entries
                .EmptyIfNull()
                .Where(HasUpdate)
                .ToReadOnlyCollection();
        }

        /// <summary>
        /// The version test runs first, so the installer is asked only about newer entries; with
        /// app version 3.2.0, entry 3.2.0 gives 0 and is dropped.
        /// </summary>
        private bool HasUpdate(EntryDto entry)
        {
            // filter out entries with versions older or equal to current version
            return (CompareVersions(entry.Version, m_appInfo.ApplicationVersion) > 0)
                   && m_installer.CanInstallUpdate(entry);
        }

        /// <summary>
        /// An unparsable string leaves its Version null: two such compare equal, and null sorts
        /// below a parsed version ("abc" vs "1.0" gives -1, reversed gives 1).
        /// </summary>
        private static int CompareVersions(string versionString1, string versionString2)
        {
            Version version1;
            Version.TryParse(versionString1, out version1);
            Version version2;
            Version.TryParse(versionString2, out version2);
            if (version1 == null)
            {
                if (version2 == null)
                    return 0;
                return -1;
            }

            return version1.CompareTo(version2);
        }
    }
}
