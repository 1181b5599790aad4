// Stand-in of MvvmCross (stubs/MvvmCross): the setup sequence and the app lifetime types; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using MvvmCross.Base;
using MvvmCross.Converters;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Core
{
	public enum MvxLifetimeEvent
	{
		Launching = 0,
		ActivatedFromMemory = 1,
		ActivatedFromDisk = 2,
		Deactivated = 3,
		Closing = 4,
	}

	public class MvxLifetimeEventArgs : EventArgs
	{
		public MvxLifetimeEventArgs(MvxLifetimeEvent lifetimeEvent)
		{
			LifetimeEvent = lifetimeEvent;
		}

		public MvxLifetimeEvent LifetimeEvent { get; }
	}

	public interface IMvxLifetime
	{
		event EventHandler<MvxLifetimeEventArgs> LifetimeChanged;
	}

	/// <summary>Start-up: InitializePrimary (container, log, main-thread dispatcher), then InitializeSecondary:
	/// framework services and plugins, InitializeFirstChance, platform services (presenter and view dispatcher),
	/// CreateApp, the view lookup (InitializeLookupDictionary), the app's Initialize, InitializeLastChance.</summary>
	public abstract class MvxSetup
	{
		public virtual void InitializePrimary()
		{
			Mvx.IoCProvider = new MvxIoCContainer();
			// This always logs to standard error, whereas the library's setup picks its log
			// provider through overridable setup members.
			Mvx.IoCProvider.RegisterSingleton<IMvxLogProvider>(new MvxConsoleLogProvider());
			var dispatcher = CreateMainThreadDispatcher();
			Mvx.IoCProvider.RegisterSingleton<IMvxMainThreadDispatcher>(dispatcher);
			Mvx.IoCProvider.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(dispatcher);
		}

		public virtual void InitializeSecondary()
		{
			var ioc = Mvx.IoCProvider;
			ioc.RegisterSingleton<IMvxNavigationSerializer>(new MvxJsonNavigationSerializer());
			ioc.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
			ioc.RegisterSingleton<IMvxViewModelTypeFinder>(new MvxViewModelViewTypeFinder(GetViewModelAssemblies()));
			ioc.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService());
			var converters = new MvxValueConverterRegistry();
			foreach (var assembly in ValueConverterAssemblies)
				converters.AddOrOverwriteFrom(assembly);
			ioc.RegisterSingleton<IMvxValueConverterLookup>(converters);
			LoadPlugins();

			InitializeFirstChance();
			InitializePlatformServices();
			ioc.RegisterSingleton<IMvxViewDispatcher>(CreateViewDispatcher());

			var app = CreateApp();
			ioc.RegisterSingleton(app);
			var views = new MvxViewsContainer();
			views.AddAll(InitializeLookupDictionary() ?? new Dictionary<Type, Type>());
			ioc.RegisterSingleton<IMvxViewsContainer>(views);
			app.Initialize();

			InitializeLastChance();
		}

		protected abstract IMvxApplication CreateApp();

		protected abstract IMvxViewDispatcher CreateViewDispatcher();

		protected virtual MvxMainThreadDispatcher CreateMainThreadDispatcher()
		{
			return new MvxMainThreadDispatcher(SynchronizationContext.Current);
		}

		protected virtual void LoadPlugins()
		{
			// This loads only the Messenger plugin, by constructing it directly, whereas the
			// library's setup finds plugins in the loaded assemblies by their plugin attribute.
			new Plugin.Messenger.Plugin().Load();
		}

		protected virtual void InitializeFirstChance()
		{
		}

		protected virtual void InitializePlatformServices()
		{
		}

		protected virtual void InitializeLastChance()
		{
		}

		/// <summary>View model type to view type, from IMvxViewModelTypeFinder over the view assemblies.</summary>
		protected virtual IDictionary<Type, Type> InitializeLookupDictionary()
		{
			var finder = Mvx.IoCProvider.Resolve<IMvxViewModelTypeFinder>();
			var lookup = new Dictionary<Type, Type>();
			foreach (var type in GetViewAssemblies().SelectMany(x => x.ExceptionSafeGetTypes()))
			{
				var viewModelType = finder.FindTypeOrNull(type);
				if (viewModelType != null)
					lookup[viewModelType] = type;
			}
			return lookup;
		}

		public virtual IEnumerable<Assembly> GetViewAssemblies()
		{
			return new[] { GetType().Assembly };
		}

		public virtual IEnumerable<Assembly> GetViewModelAssemblies()
		{
			return new[] { GetType().Assembly };
		}

		/// <summary>Every IMvxValueConverter class in these is registered by name.</summary>
		protected virtual IEnumerable<Assembly> ValueConverterAssemblies => GetViewAssemblies().Concat(GetViewModelAssemblies()).Distinct().ToList();
	}
}
