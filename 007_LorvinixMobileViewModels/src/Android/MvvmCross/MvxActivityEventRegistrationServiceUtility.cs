/*
 * Extension that passes a newly created activity to the registered event registration service. If
 * no service is registered in the IoC container, it does nothing.
 */
namespace Lorvinix.Mobile.ViewModels.Android.MvvmCross
{
    using global::Android.App;
    using global::MvvmCross;
    using global::MvvmCross.Platforms.Android.Views.Base;

    public static class MvxActivityEventRegistrationServiceUtility
    {
        public static void RegisterForEventsOnCreated<T>(this T activity)
            where T : Activity, IMvxEventSourceActivity
        {
            IMvxActivityEventRegistrationService registrationService;
            if (Mvx.IoCProvider.TryResolve(out registrationService))
            {
                registrationService.RegisterForEventsOnCreated(activity);
            }
        }
    }
}
