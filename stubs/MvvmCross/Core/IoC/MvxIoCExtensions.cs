// Stand-in of MvvmCross (stubs/MvvmCross): IoC registration helpers; not the real library.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MvvmCross.IoC
{
	public static class MvxIoCExtensions
	{
		/// <summary>Builds TType now, by constructor injection, and registers it as the TInterface singleton.</summary>
		public static void ConstructAndRegisterSingleton<TInterface, TType>(this IMvxIoCProvider ioc)
			where TInterface : class
			where TType : class, TInterface
		{
			ioc.RegisterSingleton<TInterface>(ioc.IoCConstruct<TType>());
		}

		/// <summary>Builds TType by constructor injection on the first resolve of TInterface.</summary>
		public static void LazyConstructAndRegisterSingleton<TInterface, TType>(this IMvxIoCProvider ioc)
			where TInterface : class
			where TType : class, TInterface
		{
			ioc.RegisterSingleton<TInterface>(() => ioc.IoCConstruct<TType>());
		}

		public static void LazyConstructAndRegisterSingleton<TInterface>(this IMvxIoCProvider ioc, Func<TInterface> constructor)
			where TInterface : class
		{
			ioc.RegisterSingleton(constructor);
		}
	}

	public static class MvxTypeExtensions
	{
		/// <summary>The assembly's types, or those that could be loaded when some cannot.</summary>
		public static IEnumerable<Type> ExceptionSafeGetTypes(this Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException ex)
			{
				return Array.FindAll(ex.Types, x => x != null);
			}
		}
	}
}
