namespace Lorvinix.Mobile.Accounts.ViewModels.Android
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using global::Lorvinix.Mobile.Accounts.Android;
    using MvvmCross;
    using MvvmCross.IoC;
    using MvvmCross.Platforms.Android.Core;
    using Lorvinix.Mobile.ViewModels.Android;

    /// <summary>
    /// Android setup utility class
    /// </summary>
    /// <remarks>
    /// The static methods are used in setting up Android view models. They return the platform
    /// services and the assemblies that contain either view models or views.
    /// </remarks>
    public static class AccountsAndroidSetupUtility
    {
        /// <summary>
        /// Initializes the Android platform services.
        /// </summary>
        /// <param name="setup">
        /// The setup.
        /// </param>
        public static void InitializePlatformServices(MvxAndroidSetup setup)
        {
            // The shared Android services are registered first, so the registrations below are
            // added after them.
            AndroidSetupUtility.InitializePlatformServices(setup);

            // Register the Android device manager.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<DeviceManager, AndroidDeviceManager>();

            // Add the account store to the IoC container.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IAccountStore, AndroidAccountStore>();
        }

        /// <summary>
        /// Gets the view assemblies for this platform.
        /// </summary>
        /// <returns>
        /// The view assemblies for this platform.
        /// </returns>
        public static IEnumerable<Assembly> GetViewAssemblies()
        {
            // Starts from the shared view assemblies and adds the one holding the sign-in and
            // registration views.
            return AndroidSetupUtility.GetViewAssemblies().Concat(new[] { typeof(SignInView).Assembly });
        }

        /// <summary>
        /// Gets the view model assemblies for this platform.
        /// </summary>
        /// <returns>
        /// The view model assemblies for this platform.
        /// </returns>
        public static IEnumerable<Assembly> GetViewModelAssemblies()
        {
            // Starts from the shared view model assemblies and adds the one holding the account
            // view models.
            return AndroidSetupUtility.GetViewModelAssemblies().Concat(new[] { typeof(SignInViewModel).Assembly });
        }
    }
}
