using System;

namespace Lorvinix.Mobile.Tracking
{
    /// <summary>
    /// Event args for a sent view.
    /// </summary>
    public class ViewSentEventArgs : EventArgs
    {
        /// <summary>
	    /// Create a new instance of the ViewSentEventArgs class.
	    /// </summary>
        public ViewSentEventArgs(string view)
        {
            // A view name is required, so a ping always identifies its screen.
            if(view == null)
                throw new ArgumentNullException(nameof(view));
            View = view;
        }

        /// <summary>
        /// Gets the view that was pinged.
        /// </summary>
        public string View { get; }
	}
}
