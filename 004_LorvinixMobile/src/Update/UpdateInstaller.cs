using System;
using System.Linq;
using System.Threading.Tasks;
using Libronix.Utility;

namespace Lorvinix.Mobile.Update
{
    /// <summary>
    /// An object that can install updates on a platform
    /// </summary>
    public abstract class UpdateInstaller
    {
        /// <summary>
        /// Gets the platform for this update manager
        /// </summary>
        public abstract string Platform { get; }

        /// <summary>
        /// Check if updates can be installed on a platform
        /// </summary>
        public abstract Task<bool> CanInstallUpdates();

        /// <summary>
        /// Perform platform-specific operations to determine if an entry can be installed.
        /// </summary>
        protected abstract bool CanInstallUpdateCore(EntryDto entry);

        /// <summary>
        /// Install a specified update on the system
        /// </summary>
        protected abstract Task InstallUpdateCore(EntryDto entry);

        /// <summary>
        /// Determines if a specified entry can be installed on the platform
        /// </summary>
        public bool CanInstallUpdate(EntryDto entry)
        {
            // An entry with null assets counts as empty, so it is never installable; a matching
            // asset is checked before the platform-specific test.
            bool hasAsset = entry.Assets.EmptyIfNull().Any(x => x.Platform == Platform);
            if (!hasAsset)
                return false;

            return CanInstallUpdateCore(entry);
        }

        /// <summary>
        /// Trigger the system to install an update on a specified entry
        /// </summary>
        public async Task InstallUpdate(EntryDto entry)
        {
            // Installing repeats the same check callers may have done, so an entry without an
            // asset for this platform throws ArgumentException instead of reaching the platform
            // code.
            if (!CanInstallUpdate(entry))
                throw new ArgumentException(nameof(entry));

            await InstallUpdateCore(entry);
        }
    }
}
