using MvvmCross;

namespace Lorvinix.Mobile.Utility
{
    /// <summary>
    /// Utility for MVVMCross-related services.
    /// </summary>
    public static class MvxUtility
    {
        /// <summary>
        /// Try to resolve a service, or return null.
        /// </summary>
        public static T TryResolve<T>() where T : class
        {
            // The out value is only trusted when resolution succeeds, so a failed lookup always
            // yields null rather than a default.
            if (!Mvx.IoCProvider.TryResolve(out T result))
                return null;
            return result;
        }
    }
}
