using System;

namespace Lorvinix.Mobile.Tracking
{
    /// <summary>
    /// Event args for a sent event.
    /// </summary>
    public class EventSentEventArgs : EventArgs
    {
        /// <summary>
        /// Create a new instance of the EventSentEventArgs class.
        /// </summary>
        public EventSentEventArgs(string category, string action, long? value = null, string label = null)
        {
            // Category and action are required for every sent event; value and label may be left
            // null.
            if (category == null)
                throw new ArgumentNullException(nameof(category));
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            Category = category;
            Action = action;
            // Value stays nullable so an event sent without a number can be told apart from one
            // whose value is zero.
            Value = value;
            Label = label;
        }

        /// <summary>
        /// Gets the category of the event.
        /// </summary>
        public string Category { get; }

        /// <summary>
        /// Gets the action of the event.
        /// </summary>
        public string Action { get; }

        /// <summary>
        /// Gets the value of the event.
        /// </summary>
        public long? Value { get; }

        /// <summary>
        /// Gets the label of the event.
        /// </summary>
        public string Label { get; }
    }
}
