/*
 * Tracks how many activities are currently started and reports app-level changes from that count.
 * An activated event fires only when the count rises from zero, and a deactivated event only when
 * it returns to zero. For example, A starts (1, activated), B starts (2), A stops (1), B stops (0,
 * deactivated). Switching activities, where the new one starts before the old one stops, fires
 * neither event.
 */
namespace Lorvinix.Mobile.ViewModels.Android.Lifetime
{
    using Lorvinix.Mobile.Lifecycle;
    using global::Android.App;
    using global::Android.Runtime;
    using global::MvvmCross.Core;
    using Libronix.Utility.Logging;

    public class ActiveLifetimeMonitor : global::MvvmCross.Platforms.Android.Views.MvxAndroidLifetimeMonitor, IActiveLifetime
    {
        private static readonly Logger Log = LogManager.GetLogger(typeof (ActiveLifetimeMonitor).Name);

        private int m_startedActivityCount;

        public bool IsActive
        {
            get
            {
                return m_startedActivityCount != 0;
            }
        }

        public override void OnStart(Activity activity)
        {
            base.OnStart(activity);
            // Increments after the base call, so the base class sees the count from before this
            // activity started.
            ++m_startedActivityCount;

            Log.Debug("Activity OnStart {0}, new started count: {1}", activity, m_startedActivityCount);

            if (m_startedActivityCount == 1)
            {
                // We only want to fire our own 'active' event when we first start one activity
                this.FireLifetimeChange(MvxLifetimeEvent.ActivatedFromMemory);
            }
        }

        public override void OnStop(Activity activity)
        {
            base.OnStop(activity);
            --m_startedActivityCount;

            Log.Debug("Activity OnStop: {0}, new started count: {1}", activity, m_startedActivityCount);

            if (m_startedActivityCount == 0)
            {
                // Only fire the inactive event when ALL activities are inactive
                this.FireLifetimeChange(MvxLifetimeEvent.Deactivated);
            }
        }
    }
}
