using System;

namespace Lorvinix.Mobile.Tracking
{
    /// <summary>
    /// Event args for a sent timing.
    /// </summary>
    public class TimingSentEventArgs : EventArgs
    {
        /// <summary>
	    /// Create a new instance of the TimingSentEventArgs class.
	    /// </summary>
        public TimingSentEventArgs(string category, TimeSpan elapsed, string label = null, string variable = null)
        {
            // Category is required; label and variable are optional and may be null.
            if(category == null)
                throw new ArgumentNullException(nameof(category));
            Category = category;
            // The elapsed time is kept as a TimeSpan, so receivers choose their own units, e.g.
            // 1.5 seconds reads as 1500 milliseconds.
            Elapsed = elapsed;
            Label = label;
            Variable = variable;
        }

        /// <summary>
        /// Gets the category of the event.
        /// </summary>
        public string Category { get; }

        /// <summary>
        /// Gets the elapsed time.
        /// </summary>
        public TimeSpan Elapsed { get; }

        /// <summary>
        /// Gets the label of the event.
        /// </summary>
        public string Label { get; }

        /// <summary>
        /// Gets the variable for the event.
        /// </summary>
        public string Variable { get; }
    }
}
