/*
 * Logs under the caller's type name, then makes sure the MvvmCross Android setup singleton exists
 * for the application context and has been initialized.
 */
namespace Lorvinix.Mobile.ViewModels.Android.MvvmCross
{
    using global::Android.App;
    using global::Android.Util;
    using global::MvvmCross.Core;
    using global::MvvmCross.Platforms.Android.Core;

    public static class MvxEnvironmentUtility
    {
        public static void EnsureInitialized(object caller)
        {
            // Calls caller.GetType(), so caller must not be null.
            Log.Debug(caller.GetType().Name, "Calling EnsureInitialized");
            MvxAndroidSetupSingleton
                .EnsureSingletonAvailable(Application.Context)
                .EnsureInitialized();

        }
    }
}
