// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;

namespace Libronix.Utility
{
	public class GenericEventArgs<T> : EventArgs
	{
		public GenericEventArgs(T value)
		{
			Value = value;
		}

		public T Value { get; }
	}

	public static class EventHandlerUtility
	{
		public static void Raise(this EventHandler handler, object sender)
		{
			handler?.Invoke(sender, EventArgs.Empty);
		}

		public static void Raise<T>(this EventHandler<T> handler, object sender, T e)
			where T : EventArgs
		{
			handler?.Invoke(sender, e);
		}

		public static void Raise<T>(this EventHandler<GenericEventArgs<T>> handler, object sender, T value)
		{
			handler?.Invoke(sender, new GenericEventArgs<T>(value));
		}
	}

	/// <summary>
	/// How to add a handler to, and remove it from, an event of a source object.
	/// </summary>
	public sealed class EventInfo<TSource, TEventHandler>
	{
		public EventInfo(Action<TSource, TEventHandler> addHandler, Action<TSource, TEventHandler> removeHandler)
		{
			m_addHandler = addHandler;
			m_removeHandler = removeHandler;
		}

		public void AddHandler(TSource source, TEventHandler handler) => m_addHandler(source, handler);

		public void RemoveHandler(TSource source, TEventHandler handler) => m_removeHandler(source, handler);

		readonly Action<TSource, TEventHandler> m_addHandler;
		readonly Action<TSource, TEventHandler> m_removeHandler;
	}

	public static class EventInfoUtility
	{
		/// <summary>
		/// Subscribes to the event without keeping <paramref name="target"/> alive: once the target is
		/// collected, the next event removes the handler. Disposing the result unsubscribes.
		/// </summary>
		public static IDisposable WeakSubscribe<TSource, TTarget, TEventArgs>(this EventInfo<TSource, EventHandler<TEventArgs>> eventInfo,
			TSource source, TTarget target, Action<TTarget, object, TEventArgs> handler)
			where TTarget : class
		{
			var weakTarget = new WeakReference<TTarget>(target);
			EventHandler<TEventArgs> eventHandler = null;
			eventHandler = (sender, e) =>
			{
				if (weakTarget.TryGetTarget(out var liveTarget))
					handler(liveTarget, sender, e);
				else
					eventInfo.RemoveHandler(source, eventHandler);
			};
			eventInfo.AddHandler(source, eventHandler);
			return Scope.Create(() => eventInfo.RemoveHandler(source, eventHandler));
		}
	}
}
