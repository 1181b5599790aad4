// Stand-in of MvvmCross (stubs/MvvmCross): the IoC container's interface; not the real library.
using System;

namespace MvvmCross.IoC
{
	/// <summary>
	/// Only part of the library's interface: the overloads that register by Type arguments are
	/// absent.
	/// </summary>
	public interface IMvxIoCProvider
	{
		bool CanResolve<T>()
			where T : class;

		bool CanResolve(Type type);

		T Resolve<T>()
			where T : class;

		object Resolve(Type type);

		bool TryResolve<T>(out T resolved)
			where T : class;

		bool TryResolve(Type type, out object resolved);

		T IoCConstruct<T>()
			where T : class;

		object IoCConstruct(Type type);

		void RegisterType<TFrom, TTo>()
			where TFrom : class
			where TTo : class, TFrom;

		void RegisterType<TInterface>(Func<TInterface> constructor)
			where TInterface : class;

		void RegisterSingleton<TInterface>(TInterface theObject)
			where TInterface : class;

		void RegisterSingleton<TInterface>(Func<TInterface> theConstructor)
			where TInterface : class;

		void CallbackWhenRegistered<T>(Action<T> action)
			where T : class;
	}
}
