namespace Lorvinix.Mobile.ViewModels.Android.MvvmCross
{
    using global::Android.App;
    using global::MvvmCross.Platforms.Android.Views.Base;

    /// <summary>
    /// Contract for a service that subscribes to an event-source activity's events once that
    /// activity has been created.
    /// </summary>
    public interface IMvxActivityEventRegistrationService
    {
        void RegisterForEventsOnCreated<T>(T activity)
            where T : Activity, IMvxEventSourceActivity;
    }
}
