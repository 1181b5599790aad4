/*
 * Weak event subscriptions found by event name. Each extension method looks up the named runtime
 * event on the source type and wraps it in an MvvmCross weak subscription, so the source does not
 * keep the handler's target alive. GenericEventSubscription adds that support for events with
 * GenericEventArgs.
 */
namespace Lorvinix.Mobile.ViewModels.Util
{
	using System;
	using System.Reflection;

	using Libronix.Utility;
	using MvvmCross.Base;
	using MvvmCross.WeakSubscription;

	public static class EventUtility
	{
		public static MvxGeneralEventSubscription WeakSubscribe<TSource>(this TSource source, string eventName, EventHandler<EventArgs> eventHandler)
		{
			// The lookup uses TSource, the static type at the call site, not the object's runtime
			// type. An event declared only on a derived class is therefore not found, and
			// GetRuntimeEvent returns null for an unknown name.
			var eventInfo = typeof(TSource).GetRuntimeEvent(eventName);
			return eventInfo.WeakSubscribe(source, eventHandler);
		}

		public static MvxValueEventSubscription<TArg> WeakSubscribe<TSource, TArg>(this TSource source, string eventName, EventHandler<MvxValueEventArgs<TArg>> eventHandler)
		{
			var eventInfo = typeof(TSource).GetRuntimeEvent(eventName);
			return eventInfo.WeakSubscribe(source, eventHandler);
		}

		public static GenericEventSubscription<TArg> WeakSubscribe<TSource, TArg>(this TSource source, string eventName, EventHandler<GenericEventArgs<TArg>> eventHandler)
		{
			var eventInfo = typeof(TSource).GetRuntimeEvent(eventName);
			return eventInfo.WeakSubscribe(source, eventHandler);
		}

		public static GenericEventSubscription<T> WeakSubscribe<T>(this EventInfo eventInfo, object source, EventHandler<GenericEventArgs<T>> eventHandler)
		{
			// The source passes as object, matching the object source type of the subscription
			// base.
			return new GenericEventSubscription<T>(source, eventInfo, eventHandler);
		}
	}

	public class GenericEventSubscription<T> : MvxWeakEventSubscription<object, GenericEventArgs<T>>
	{
		public GenericEventSubscription(object source, EventInfo eventInfo, EventHandler<GenericEventArgs<T>> eventHandler)
			: base(source, eventInfo, eventHandler)
		{
		}

		/// <summary>
		/// Gives the base a delegate of the exact type the event expects, routed to the base's
		/// OnSourceEvent, so it can be attached through the EventInfo.
		/// </summary>
		protected override Delegate CreateEventHandler()
		{
			return new EventHandler<GenericEventArgs<T>>(OnSourceEvent);
		}
	}
}
