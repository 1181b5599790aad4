/*
 * Extension helpers that create MvvmCross weak event subscriptions, either from reflected event
 * metadata or from an event name. The first overload only forwards to the second, so both produce
 * the same kind of subscription object.
 */
using System;
using System.Reflection;
using MvvmCross.WeakSubscription;

namespace Torbevex.TVApp.Android.Views
{
	static class EventUtility
	{
		/// <summary>
		/// Only eventInfo.Name is used, so the event is found again on source by name and must
		/// exist there under that name.
		/// </summary>
		public static MvxWeakEventSubscription<TSource, TEventArgs> WeakSubscribe<TSource, TEventArgs>(this EventInfo eventInfo, TSource source, EventHandler<TEventArgs> eventHandler)
			where TSource : class
			where TEventArgs : EventArgs
		{
			return WeakSubscribe(source, eventInfo.Name, eventHandler);
		}

		public static MvxWeakEventSubscription<TSource, TEventArgs> WeakSubscribe<TSource, TEventArgs>(this TSource source, string eventName, EventHandler<TEventArgs> eventHandler)
			where TSource : class
			where TEventArgs : EventArgs
		{
			return new MvxWeakEventSubscription<TSource, TEventArgs>(source, eventName, eventHandler);
		}
	}
}
