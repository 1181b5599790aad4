/*
 * Sends screen views, events and timings to analytics, with optional value, label and variable
 * arguments. A matching event is raised after each kind is sent, and IsEnabled can switch the
 * tracker on or off.
 */
using System;

namespace Lorvinix.Mobile.Tracking
{
  public interface IAnalyticsTracker
  {
    void SendView(string viewString);

    void SendEvent(string category, string action, long? value = null, string label = null);

    void SendTiming(string category, long durationMillis, string label = null, string variable = null);

    event EventHandler<EventSentEventArgs> EventSent;
    event EventHandler<TimingSentEventArgs> TimingSent;
    event EventHandler<ViewSentEventArgs> ViewSent;

    bool IsEnabled { get; set; }
  }
}
