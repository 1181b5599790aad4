/*
 * Supplies the parts that an MvvmCross Android setup hands off to: registering platform services,
 * creating the lifetime monitor, and listing the assemblies to scan for views and view models.
 * InitializePlatformServices registers each interface lazily, so an implementation is built the
 * first time something resolves it.
 */
namespace Lorvinix.Mobile.ViewModels.Android
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using global::Android.Webkit;
    using Lorvinix.Mobile.Android;
    using Lorvinix.Mobile.Android.PushNotifications;
    using Lorvinix.Mobile.ViewModels.Android.Lifetime;
    using global::MvvmCross;
    using global::MvvmCross.IoC;
    using global::MvvmCross.Platforms.Android.Core;
    using global::MvvmCross.Platforms.Android.Views;
    using Lorvinix.Mobile.Android.Utility.NetworkConnectivity;
    using Lorvinix.Mobile.Update;
    using Lorvinix.Mobile.ViewModels.UserInteraction;

    public static class AndroidSetupUtility
    {
        /// <summary>
        /// Empty hook; nothing needs to run before the other setup steps.
        /// </summary>
        public static void InitializeFirstChance(MvxAndroidSetup setup)
        {
        }

        public static void InitializePlatformServices(MvxAndroidSetup setup)
        {
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<INetworkConnectivityService, NetworkConnectivityService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IApplicationUtilityService, ApplicationUtilityService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IUserInteraction, global::Lorvinix.Mobile.ViewModels.UserInteraction.UserInteraction>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<UpdateInstaller, AndroidUpdateInstaller>();
            // The generic type is inferred from the factory, so the manager is registered under
            // its concrete type, not an interface.
            Mvx.IoCProvider.RegisterSingleton( () => new PushNotificationManager() );

            // CookieManager is the process-wide web view cookie store, so every web view accepts
            // cookies from this point on.
            CookieManager.Instance.SetAcceptCookie(true);
        }

        public static MvxAndroidLifetimeMonitor CreateLifetimeMonitor()
        {
            // Uses the counting monitor so that lifetime events reflect the whole app rather than
            // single activities.
            return new ActiveLifetimeMonitor();
        }

        public static IEnumerable<Assembly> GetViewAssemblies()
        {
            // Contributes no extra view assemblies.
            return Enumerable.Empty<Assembly>();
        }

        /// <summary>
        /// The shared view models (browser, development tools) live in this assembly.
        /// </summary>
        public static IEnumerable<Assembly> GetViewModelAssemblies()
        {
            return new[] { typeof(ViewModelBase).Assembly };
        }
    }
}
