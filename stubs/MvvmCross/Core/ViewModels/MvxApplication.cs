// Stand-in of MvvmCross (stubs/MvvmCross): the application object and its app start; not the real library.
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
	public interface IMvxApplication
	{
		void Initialize();
	}

	public abstract class MvxApplication : IMvxApplication
	{
		/// <summary>Called once by the setup, after the framework's services are registered.</summary>
		public virtual void Initialize()
		{
		}

		protected void RegisterAppStart(IMvxAppStart appStart)
		{
			Mvx.IoCProvider.RegisterSingleton(appStart);
		}

		protected void RegisterAppStart<TViewModel>()
			where TViewModel : IMvxViewModel
		{
			RegisterAppStart(new MvxAppStart<TViewModel>(this, Mvx.IoCProvider.Resolve<IMvxNavigationService>()));
		}

		protected void RegisterCustomAppStart<TMvxAppStart>()
			where TMvxAppStart : class, IMvxAppStart
		{
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxAppStart, TMvxAppStart>();
		}
	}

	public interface IMvxAppStart
	{
		bool IsStarted { get; }

		void Start(object hint = null);
	}

	public abstract class MvxAppStart : IMvxAppStart
	{
		protected readonly IMvxApplication Application;
		protected readonly IMvxNavigationService NavigationService;
		private int m_started;

		protected MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
		{
			Application = application;
			NavigationService = navigationService;
		}

		public bool IsStarted => m_started != 0;

		/// <summary>Navigates to the first view model, the first time only.</summary>
		public void Start(object hint = null)
		{
			// Here Start only navigates. MvvmCross also runs the application's startup step first,
			// and its app start can be reset so that it starts again; this stub has no reset.
			if (Interlocked.Exchange(ref m_started, 1) != 0)
				return;

			NavigateToFirstViewModel(hint).ContinueWith(
				x => MvxFrameworkLog.Instance.Error(x.Exception, "Navigating to the first view model failed"),
				TaskContinuationOptions.OnlyOnFaulted);
		}

		protected abstract Task NavigateToFirstViewModel(object hint = null);
	}

	public class MvxAppStart<TViewModel> : MvxAppStart
		where TViewModel : IMvxViewModel
	{
		public MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
			: base(application, navigationService)
		{
		}

		protected override Task NavigateToFirstViewModel(object hint = null)
		{
			return NavigationService.Navigate<TViewModel>();
		}
	}
}
