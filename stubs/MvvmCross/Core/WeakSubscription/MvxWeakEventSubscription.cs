// Stand-in of MvvmCross (stubs/MvvmCross): event subscriptions that hold the handler's target weakly; not the real library.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Input;
using MvvmCross.Base;
using MvvmCross.ViewModels;

namespace MvvmCross.WeakSubscription
{
	/// <summary>Attaches its own handler to the source's event and forwards to the target handler while the
	/// handler's target is alive; Dispose detaches. The subscription lives as long as the source does.</summary>
	public class MvxWeakEventSubscription<TSource, TEventArgs> : IDisposable
		where TSource : class
	{
		private static readonly MethodInfo s_onSourceEvent = typeof(MvxWeakEventSubscription<TSource, TEventArgs>).GetMethod(nameof(OnSourceEvent), BindingFlags.Instance | BindingFlags.NonPublic);
		private readonly WeakReference m_sourceReference;
		private readonly EventInfo m_sourceEventInfo;
		private readonly WeakReference m_targetReference;
		private readonly MethodInfo m_targetMethod;
		private Delegate m_ourEventHandler;

		protected MvxWeakEventSubscription(TSource source, EventInfo sourceEventInfo, EventHandler<TEventArgs> targetEventHandler)
			: this(source, sourceEventInfo, (Delegate)targetEventHandler)
		{
		}

		/// <summary>The target handler is any (object sender, args) delegate.</summary>
		protected MvxWeakEventSubscription(TSource source, EventInfo sourceEventInfo, Delegate targetEventHandler)
		{
			if (source == null)
				throw new ArgumentNullException(nameof(source));
			if (sourceEventInfo == null)
				throw new ArgumentNullException(nameof(sourceEventInfo), "missing source event info in MvxWeakEventSubscription");

			m_sourceReference = new WeakReference(source);
			m_sourceEventInfo = sourceEventInfo;
			m_targetReference = new WeakReference(targetEventHandler.Target);
			m_targetMethod = targetEventHandler.GetMethodInfo();
			m_ourEventHandler = CreateEventHandler();
			m_sourceEventInfo.AddEventHandler(source, m_ourEventHandler);
		}

		public MvxWeakEventSubscription(TSource source, string sourceEventName, EventHandler<TEventArgs> targetEventHandler)
			: this(source, source?.GetType().GetEvent(sourceEventName), targetEventHandler)
		{
		}

		/// <summary>A handler of the event's own delegate type that calls OnSourceEvent.</summary>
		protected virtual Delegate CreateEventHandler()
		{
			// This builds a handler of the event's own delegate type. The MvvmCross base creates
			// an EventHandler<TEventArgs> instead, so there, events of other delegate types need a
			// subclass override.
			return Delegate.CreateDelegate(m_sourceEventInfo.EventHandlerType, this, s_onSourceEvent);
		}

		protected void OnSourceEvent(object sender, TEventArgs e)
		{
			var target = m_targetReference.Target;
			// Here a static target method still runs with no target. MvvmCross takes any null
			// target as collected, static methods included, and detaches instead.
			if (target == null && !m_targetMethod.IsStatic)
			{
				Dispose();
				return;
			}

			try
			{
				m_targetMethod.Invoke(target, new object[] { sender, e });
			}
			catch (TargetInvocationException ex)
			{
				// The handler's own exception is rethrown with its original stack. MvvmCross does
				// not unwrap it, so there it surfaces as a TargetInvocationException.
				ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
			}
		}

		public void Dispose()
		{
			var handler = m_ourEventHandler;
			m_ourEventHandler = null;
			var source = m_sourceReference.Target;
			if (handler != null && source != null)
				m_sourceEventInfo.RemoveEventHandler(source, handler);
		}
	}

	/// <summary>A weak subscription to an event of type EventHandler.</summary>
	public class MvxWeakEventSubscription<TSource> : MvxWeakEventSubscription<TSource, EventArgs>
		where TSource : class
	{
		public MvxWeakEventSubscription(TSource source, string sourceEventName, EventHandler targetEventHandler)
			: base(source, source?.GetType().GetEvent(sourceEventName), targetEventHandler)
		{
		}
	}

	public class MvxNotifyPropertyChangedEventSubscription : MvxWeakEventSubscription<INotifyPropertyChanged, PropertyChangedEventArgs>
	{
		private static readonly EventInfo s_propertyChanged = typeof(INotifyPropertyChanged).GetEvent(nameof(INotifyPropertyChanged.PropertyChanged));

		public MvxNotifyPropertyChangedEventSubscription(INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> targetEventHandler)
			: base(source, s_propertyChanged, targetEventHandler)
		{
		}

		protected override Delegate CreateEventHandler()
		{
			return new PropertyChangedEventHandler(OnSourceEvent);
		}
	}

	/// <summary>Forwards changes of one property only (and changes of all properties: a null or empty name).</summary>
	public class MvxNamedNotifyPropertyChangedEventSubscription<T> : MvxNotifyPropertyChangedEventSubscription
	{
		private readonly string m_propertyName;

		public MvxNamedNotifyPropertyChangedEventSubscription(INotifyPropertyChanged source, Expression<Func<T>> property, EventHandler<PropertyChangedEventArgs> targetEventHandler)
			: this(source, MvxPropertyNames.LastMember(property), targetEventHandler)
		{
		}

		public MvxNamedNotifyPropertyChangedEventSubscription(INotifyPropertyChanged source, string propertyName, EventHandler<PropertyChangedEventArgs> targetEventHandler)
			: base(source, targetEventHandler)
		{
			m_propertyName = propertyName;
		}

		protected override Delegate CreateEventHandler()
		{
			return new PropertyChangedEventHandler(OnNamedSourceEvent);
		}

		private void OnNamedSourceEvent(object sender, PropertyChangedEventArgs e)
		{
			if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == m_propertyName)
				OnSourceEvent(sender, e);
		}
	}

	public class MvxCanExecuteChangedEventSubscription : MvxWeakEventSubscription<ICommand, EventArgs>
	{
		private static readonly EventInfo s_canExecuteChanged = typeof(ICommand).GetEvent(nameof(ICommand.CanExecuteChanged));

		public MvxCanExecuteChangedEventSubscription(ICommand source, EventHandler<EventArgs> targetEventHandler)
			: base(source, s_canExecuteChanged, targetEventHandler)
		{
		}

		protected override Delegate CreateEventHandler()
		{
			return new EventHandler(OnSourceEvent);
		}
	}

	public class MvxGeneralEventSubscription : MvxWeakEventSubscription<object, EventArgs>
	{
		public MvxGeneralEventSubscription(object source, EventInfo sourceEventInfo, EventHandler<EventArgs> targetEventHandler)
			: base(source, sourceEventInfo, targetEventHandler)
		{
		}
	}

	public class MvxValueEventSubscription<T> : MvxWeakEventSubscription<object, MvxValueEventArgs<T>>
	{
		public MvxValueEventSubscription(object source, EventInfo sourceEventInfo, EventHandler<MvxValueEventArgs<T>> targetEventHandler)
			: base(source, sourceEventInfo, targetEventHandler)
		{
		}

		protected override Delegate CreateEventHandler()
		{
			return new EventHandler<MvxValueEventArgs<T>>(OnSourceEvent);
		}
	}

	public static class MvxWeakSubscriptionExtensions
	{
		public static MvxNotifyPropertyChangedEventSubscription WeakSubscribe(this INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> eventHandler)
		{
			return new MvxNotifyPropertyChangedEventSubscription(source, eventHandler);
		}

		public static MvxNamedNotifyPropertyChangedEventSubscription<object> WeakSubscribe(this INotifyPropertyChanged source, string property, EventHandler<PropertyChangedEventArgs> eventHandler)
		{
			return new MvxNamedNotifyPropertyChangedEventSubscription<object>(source, property, eventHandler);
		}

		public static MvxNamedNotifyPropertyChangedEventSubscription<T> WeakSubscribe<T>(this INotifyPropertyChanged source, Expression<Func<T>> property, EventHandler<PropertyChangedEventArgs> eventHandler)
		{
			return new MvxNamedNotifyPropertyChangedEventSubscription<T>(source, property, eventHandler);
		}

		/// <summary>Subscribes to the source's EventHandler event of that name. (It takes any object, so that an
		/// overload for the source's own type, where one is in scope, is the better match.)</summary>
		public static MvxWeakEventSubscription<object> WeakSubscribe(this object source, string eventName, EventHandler eventHandler)
		{
			return new MvxWeakEventSubscription<object>(source, eventName, eventHandler);
		}

		public static MvxCanExecuteChangedEventSubscription WeakSubscribe(this ICommand source, EventHandler<EventArgs> eventHandler)
		{
			return new MvxCanExecuteChangedEventSubscription(source, eventHandler);
		}

		public static MvxGeneralEventSubscription WeakSubscribe(this EventInfo eventInfo, object source, EventHandler<EventArgs> eventHandler)
		{
			return new MvxGeneralEventSubscription(source, eventInfo, eventHandler);
		}

		public static MvxValueEventSubscription<T> WeakSubscribe<T>(this EventInfo eventInfo, object source, EventHandler<MvxValueEventArgs<T>> eventHandler)
		{
			return new MvxValueEventSubscription<T>(source, eventInfo, eventHandler);
		}
	}
}
