// Stand-in of MvvmCross (stubs/MvvmCross): the Android setup and the singleton that finds and runs it; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core;
using MvvmCross.Exceptions;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Plugin.WebBrowser;
using MvvmCross.Presenters;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Core
{
	/// <summary>Adds the Android services to the setup: current top activity and lifetime monitor (fed by the
	/// application's activity lifecycle callbacks), saved state converter, presenter and view dispatcher on the
	/// main loop, the web browser task, and the Android binding targets.</summary>
	public abstract class MvxAndroidSetup : MvxSetup
	{
		private Context m_applicationContext;
		private IMvxAndroidViewPresenter m_presenter;

		public virtual Context ApplicationContext => m_applicationContext;

		public void PlatformInitialize(Context applicationContext)
		{
			m_applicationContext = applicationContext;
		}

		/// <summary>Assemblies of the Android views (those layouts may name).</summary>
		protected virtual IEnumerable<Assembly> AndroidViewAssemblies => new[] { typeof(global::Android.Views.View).Assembly, GetType().Assembly };

		protected override MvxMainThreadDispatcher CreateMainThreadDispatcher()
		{
			return new MvxMainThreadDispatcher(Application.SynchronizationContext);
		}

		protected override void InitializePlatformServices()
		{
			var ioc = Mvx.IoCProvider;
			var lifetimeMonitor = CreateLifetimeMonitor();
			ioc.RegisterSingleton<MvxAndroidLifetimeMonitor>(lifetimeMonitor);
			ioc.RegisterSingleton<IMvxLifetime>(lifetimeMonitor);
			var topActivity = new MvxActivityLifecycleCallbacks(lifetimeMonitor);
			((Application)ApplicationContext.ApplicationContext).RegisterActivityLifecycleCallbacks(topActivity);
			ioc.RegisterSingleton<IMvxAndroidCurrentTopActivity>(topActivity);
			ioc.RegisterSingleton<IMvxSavedStateConverter>(new MvxSavedStateConverter());
			ioc.RegisterSingleton<IMvxWebBrowserTask>(new MvxAndroidWebBrowserTask());
			MvxAndroidBindingTargets.Register();

			m_presenter = CreateViewPresenter();
			ioc.RegisterSingleton<IMvxViewPresenter>(m_presenter);
		}

		protected override IMvxViewDispatcher CreateViewDispatcher()
		{
			return new MvxViewDispatcher(Application.SynchronizationContext, m_presenter);
		}

		protected virtual MvxAndroidLifetimeMonitor CreateLifetimeMonitor()
		{
			return new MvxAndroidLifetimeMonitor();
		}

		protected virtual IMvxAndroidViewPresenter CreateViewPresenter()
		{
			return new MvxAndroidViewPresenter(AndroidViewAssemblies);
		}
	}

	/// <summary>Finds the app's setup class (the one concrete MvxAndroidSetup among the loaded assemblies) and
	/// runs it once. A nested call made while it runs throws MvxException.</summary>
	public class MvxAndroidSetupSingleton
	{
		private static readonly object s_lock = new object();
		private static MvxAndroidSetupSingleton s_instance;
		private readonly Context m_applicationContext;
		private bool m_initializing;
		private bool m_initialized;
		private Exception m_failure;

		private MvxAndroidSetupSingleton(Context applicationContext)
		{
			m_applicationContext = applicationContext;
		}

		public static MvxAndroidSetupSingleton EnsureSingletonAvailable(Context applicationContext)
		{
			lock (s_lock)
				return s_instance ?? (s_instance = new MvxAndroidSetupSingleton(applicationContext.ApplicationContext ?? applicationContext));
		}

		public void EnsureInitialized()
		{
			lock (s_lock)
			{
				if (m_initialized)
					return;
				if (m_failure != null)
					throw new InvalidOperationException("The MvvmCross setup failed", m_failure);
				if (m_initializing)
					throw new MvxException("Multiple initialize calls made");

				m_initializing = true;
				try
				{
					var setup = (MvxAndroidSetup)Activator.CreateInstance(FindSetupType());
					setup.PlatformInitialize(m_applicationContext);
					setup.InitializePrimary();
					setup.InitializeSecondary();
					m_initialized = true;
				}
				catch (Exception ex)
				{
					m_failure = ex;
					throw;
				}
				finally
				{
					m_initializing = false;
				}
			}
		}

		private static Type FindSetupType()
		{
			var types = AppDomain.CurrentDomain.GetAssemblies()
				.Where(x => !x.IsDynamic)
				.SelectMany(x => x.ExceptionSafeGetTypes())
				.Where(x => typeof(MvxAndroidSetup).IsAssignableFrom(x) && !x.IsAbstract && x.GetConstructor(Type.EmptyTypes) != null)
				.ToList();
			if (types.Count != 1)
				throw new MvxException($"Expected one concrete MvxAndroidSetup class in the loaded assemblies, found {types.Count}");
			return types[0];
		}
	}
}
