using System;
using System.Diagnostics;
using Libronix.Utility;

namespace Lorvinix.Mobile.Tracking
{
    /// <summary>
    /// Class responsible for keeping track of startup metadata.
    /// </summary>
    public class StartupTracker
    {
        /// <summary>
        /// The instance is created lazily on first access without a lock, so concurrent first
        /// access could create more than one tracker.
        /// </summary>
        private static StartupTracker s_instance;

        /// <summary>
        /// Gets the single instance of the startup tracker.
        /// </summary>
        /// <value>The instance.</value>
        public static StartupTracker Instance { get { return s_instance ?? (s_instance = new StartupTracker()); } }

        private StartupTracker()
        {
            m_lock = new object();
        }

        /// <summary>
        /// Gets or sets the initial view for app.
        /// </summary>
        public string InitialView { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:Lorvinix.Mobile.Tracking.StartupTracker"/> restored state.
        /// </summary>
        public bool RestoredState { get; set; }

        /// <summary>
        /// Start startup timer.  If called multiple times, will destroy old timer and start new timer.
        /// </summary>
        public void StartTimer()
        {
            // Restarting replaces any running stopwatch, so only the most recent start is
            // measured.
            lock (m_lock)
	            m_stopwatch = Stopwatch.StartNew();
        }

        /// <summary>
        /// Returns true if the startup timer is running.
        /// </summary>
        public bool IsTimerRunning()
        {
            lock (m_lock)
                return m_stopwatch?.IsRunning ?? false;
        }

        /// <summary>
        /// Stop startup timer.  If timer hasn't been started, returns null.
        /// </summary>
        public long? StopTimer()
        {
            long elapsed;
            // Clearing the stopwatch under the lock makes a second stop return null instead of
            // reporting the same time twice.
            lock (m_lock)
            {
                // Returns null without raising TimerStopped when the timer was never started or has
                // already been stopped.
                if (m_stopwatch == null)
                    return null;
                m_stopwatch.Stop();
                elapsed = m_stopwatch.ElapsedMilliseconds;
                m_stopwatch = null;
            }

            // The event is raised outside the lock so handlers cannot deadlock against the timer
            // methods; elapsed is in milliseconds, e.g. 1500 for a start of 1.5 seconds.
            EventHandlerUtility.Raise(TimerStopped, this, new GenericEventArgs<long>(elapsed));

            return elapsed;
        }

        /// <summary>
        /// Event handler called when the timer is stopped.
        /// </summary>
        public event EventHandler<GenericEventArgs<long>> TimerStopped;

        private Stopwatch m_stopwatch;
        private readonly object m_lock;
    }
}
