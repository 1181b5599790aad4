// Stand-in of MvvmCross (stubs/MvvmCross): the Messenger plugin (publish/subscribe by message type); not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Plugin;

namespace MvvmCross.Plugin
{
	public interface IMvxPlugin
	{
		void Load();
	}
}

namespace MvvmCross.Plugin.Messenger
{
	public abstract class MvxMessage
	{
		protected MvxMessage(object sender)
		{
			Sender = sender ?? throw new ArgumentNullException(nameof(sender));
		}

		public object Sender { get; }
	}

	public enum MvxReference
	{
		Weak,
		Strong,
	}

	/// <summary>Disposing it ends the subscription. It also keeps a weakly held delivery action alive.</summary>
	public sealed class MvxSubscriptionToken : IDisposable
	{
		private Action m_disposeMe;
		private readonly object[] m_dependentObjects;

		public MvxSubscriptionToken(Guid id, Action disposeMe, params object[] dependentObjects)
		{
			Id = id;
			m_disposeMe = disposeMe;
			m_dependentObjects = dependentObjects;
		}

		public Guid Id { get; }

		public void Dispose()
		{
			Interlocked.Exchange(ref m_disposeMe, null)?.Invoke();
		}
	}

	public interface IMvxMessenger
	{
		MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
			where TMessage : MvxMessage;

		MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
			where TMessage : MvxMessage;

		MvxSubscriptionToken SubscribeOnThreadPoolThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
			where TMessage : MvxMessage;

		void Unsubscribe<TMessage>(MvxSubscriptionToken mvxSubscriptionId)
			where TMessage : MvxMessage;

		void Publish<TMessage>(TMessage message)
			where TMessage : MvxMessage;

		void Publish(MvxMessage message);
	}

	/// <summary>Delivers a message to the live subscribers of its exact type: on the publishing thread, on the
	/// main thread, or on the thread pool, as each subscribed. A weak subscription ends when its token and
	/// every other reference to its action are gone.</summary>
	public class MvxMessengerHub : IMvxMessenger
	{
		private readonly Dictionary<Type, Dictionary<Guid, Subscription>> m_subscriptions = new Dictionary<Type, Dictionary<Guid, Subscription>>();

		public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
			where TMessage : MvxMessage
		{
			// Here the tag argument is ignored, as in the two other Subscribe methods. MvvmCross
			// stores it with the subscription so that subscriptions can be queried by tag.
			return Add(deliveryAction, reference, action => action());
		}

		public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
			where TMessage : MvxMessage
		{
			return Add(deliveryAction, reference, action => Mvx.IoCProvider.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(action));
		}

		public MvxSubscriptionToken SubscribeOnThreadPoolThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
			where TMessage : MvxMessage
		{
			return Add(deliveryAction, reference, action => Task.Run(action));
		}

		public void Unsubscribe<TMessage>(MvxSubscriptionToken mvxSubscriptionId)
			where TMessage : MvxMessage
		{
			Remove(typeof(TMessage), mvxSubscriptionId.Id);
		}

		public void Publish<TMessage>(TMessage message)
			where TMessage : MvxMessage
		{
			// This stub always routes by the message's runtime type. MvvmCross routes a generic
			// publish by TMessage itself, and falls back to the runtime type only when TMessage is
			// MvxMessage.
			Publish((MvxMessage)message);
		}

		public void Publish(MvxMessage message)
		{
			if (message == null)
				throw new ArgumentNullException(nameof(message));

			List<KeyValuePair<Guid, Subscription>> subscriptions;
			lock (m_subscriptions)
			{
				if (!m_subscriptions.TryGetValue(message.GetType(), out var byId))
					return;
				subscriptions = byId.ToList();
			}

			foreach (var pair in subscriptions)
			{
				if (!pair.Value.Deliver(message))
					Remove(message.GetType(), pair.Key);
			}
		}

		private MvxSubscriptionToken Add<TMessage>(Action<TMessage> deliveryAction, MvxReference reference, Action<Action> runner)
			where TMessage : MvxMessage
		{
			if (deliveryAction == null)
				throw new ArgumentNullException(nameof(deliveryAction));

			var id = Guid.NewGuid();
			var subscription = new Subscription(deliveryAction, reference, (action, message) => ((Action<TMessage>)action)((TMessage)message), runner);
			lock (m_subscriptions)
			{
				if (!m_subscriptions.TryGetValue(typeof(TMessage), out var byId))
					m_subscriptions[typeof(TMessage)] = byId = new Dictionary<Guid, Subscription>();
				byId[id] = subscription;
			}
			// MvvmCross publishes an MvxSubscriberChangeMessage with the new subscriber count
			// after each subscribe and unsubscribe; this stub sends none.
			return new MvxSubscriptionToken(id, () => Remove(typeof(TMessage), id), deliveryAction);
		}

		private void Remove(Type messageType, Guid id)
		{
			lock (m_subscriptions)
			{
				if (m_subscriptions.TryGetValue(messageType, out var byId))
					byId.Remove(id);
			}
		}

		private sealed class Subscription
		{
			private readonly Delegate m_strongAction;
			private readonly WeakReference<Delegate> m_weakAction;
			private readonly Action<Delegate, MvxMessage> m_invoker;
			private readonly Action<Action> m_runner;

			public Subscription(Delegate deliveryAction, MvxReference reference, Action<Delegate, MvxMessage> invoker, Action<Action> runner)
			{
				m_invoker = invoker;
				if (reference == MvxReference.Strong)
					m_strongAction = deliveryAction;
				else
					m_weakAction = new WeakReference<Delegate>(deliveryAction);
				m_runner = runner;
			}

			/// <summary>False once a weakly held action has been collected.</summary>
			public bool Deliver(MvxMessage message)
			{
				var action = m_strongAction;
				if (action == null && !m_weakAction.TryGetTarget(out action))
					return false;
				m_runner(() => m_invoker(action, message));
				return true;
			}
		}
	}

	/// <summary>Registers the messenger (the setup loads it).</summary>
	public class Plugin : IMvxPlugin
	{
		public void Load()
		{
			Mvx.IoCProvider.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
		}
	}
}
