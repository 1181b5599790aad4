// Stand-in of MvvmCross (stubs/MvvmCross): a thread-safe IoC container with constructor injection; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using MvvmCross.Exceptions;

namespace MvvmCross.IoC
{
	/// <summary>
	/// There are no child containers, open generic registrations or property injection here, all of
	/// which the library's container supports.
	/// </summary>
	public class MvxIoCContainer : IMvxIoCProvider
	{
		private readonly object m_lock = new object();
		private readonly Dictionary<Type, Func<object>> m_resolvers = new Dictionary<Type, Func<object>>();
		private readonly Dictionary<Type, List<Action>> m_callbacks = new Dictionary<Type, List<Action>>();

		public bool CanResolve<T>()
			where T : class
		{
			return CanResolve(typeof(T));
		}

		public bool CanResolve(Type type)
		{
			lock (m_lock)
				return m_resolvers.ContainsKey(type);
		}

		public T Resolve<T>()
			where T : class
		{
			return (T)Resolve(typeof(T));
		}

		public object Resolve(Type type)
		{
			if (!TryResolve(type, out var resolved))
				throw new MvxIoCResolveException($"Failed to resolve type {type.FullName}");
			return resolved;
		}

		public bool TryResolve<T>(out T resolved)
			where T : class
		{
			var found = TryResolve(typeof(T), out var value);
			resolved = (T)value;
			return found;
		}

		public bool TryResolve(Type type, out object resolved)
		{
			Func<object> resolver;
			lock (m_lock)
				m_resolvers.TryGetValue(type, out resolver);

			// Resolvers run outside the lock: a factory may resolve or register other types.
			resolved = resolver?.Invoke();
			return resolver != null;
		}

		public T IoCConstruct<T>()
			where T : class
		{
			return (T)IoCConstruct(typeof(T));
		}

		/// <summary>Builds the type with the public constructor that has the most parameters that can all be resolved.</summary>
		public object IoCConstruct(Type type)
		{
			foreach (var constructor in type.GetConstructors().OrderByDescending(x => x.GetParameters().Length))
			{
				var parameters = constructor.GetParameters();
				var arguments = new object[parameters.Length];
				var index = 0;
				for (; index < parameters.Length; index++)
				{
					if (TryResolve(parameters[index].ParameterType, out var argument))
						arguments[index] = argument;
					else if (parameters[index].HasDefaultValue)
						arguments[index] = parameters[index].DefaultValue;
					else
						break;
				}

				if (index < parameters.Length)
					continue;

				try
				{
					return constructor.Invoke(arguments);
				}
				catch (TargetInvocationException ex)
				{
					ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
				}
			}

			throw new MvxIoCResolveException($"Failed to construct {type.FullName}: no public constructor whose parameters can all be resolved");
		}

		public void RegisterType<TFrom, TTo>()
			where TFrom : class
			where TTo : class, TFrom
		{
			Register(typeof(TFrom), () => IoCConstruct(typeof(TTo)));
		}

		public void RegisterType<TInterface>(Func<TInterface> constructor)
			where TInterface : class
		{
			Register(typeof(TInterface), () => constructor());
		}

		public void RegisterSingleton<TInterface>(TInterface theObject)
			where TInterface : class
		{
			Register(typeof(TInterface), () => theObject);
		}

		/// <summary>The factory runs on the first resolve, and again on later ones for as long as it returns null.</summary>
		public void RegisterSingleton<TInterface>(Func<TInterface> theConstructor)
			where TInterface : class
		{
			var singleton = new LazySingleton(typeof(TInterface), () => theConstructor());
			Register(typeof(TInterface), singleton.GetValue);
		}

		public void CallbackWhenRegistered<T>(Action<T> action)
			where T : class
		{
			lock (m_lock)
			{
				if (!m_resolvers.ContainsKey(typeof(T)))
				{
					if (!m_callbacks.TryGetValue(typeof(T), out var list))
						m_callbacks[typeof(T)] = list = new List<Action>();
					list.Add(() => action(Resolve<T>()));
					return;
				}
			}

			action(Resolve<T>());
		}

		private void Register(Type type, Func<object> resolver)
		{
			List<Action> callbacks;
			lock (m_lock)
			{
				m_resolvers[type] = resolver;
				m_callbacks.Remove(type, out callbacks);
			}

			callbacks?.ForEach(x => x());
		}

		private sealed class LazySingleton
		{
			private readonly object m_lock = new object();
			private readonly Type m_type;
			private readonly Func<object> m_constructor;
			private object m_value;
			private Thread m_constructingThread;

			public LazySingleton(Type type, Func<object> constructor)
			{
				m_type = type;
				m_constructor = constructor;
			}

			public object GetValue()
			{
				lock (m_lock)
				{
					if (m_value != null)
						return m_value;
					if (m_constructingThread == Thread.CurrentThread)
						throw new MvxIoCResolveException($"Circular reference while constructing the singleton {m_type.FullName}");

					m_constructingThread = Thread.CurrentThread;
					try
					{
						return m_value = m_constructor();
					}
					finally
					{
						m_constructingThread = null;
					}
				}
			}
		}
	}
}
