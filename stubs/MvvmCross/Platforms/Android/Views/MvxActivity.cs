// Stand-in of MvvmCross (stubs/MvvmCross): the plain Mvx activity, the splash screen, and activity lifecycle events; not the real library.
using System;
using Android.App;
using Android.OS;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Base;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views.Base
{
	public interface IMvxEventSourceActivity
	{
		event EventHandler<MvxValueEventArgs<Bundle>> CreateCalled;

		event EventHandler StartCalled;

		event EventHandler ResumeCalled;

		event EventHandler PauseCalled;

		event EventHandler StopCalled;

		event EventHandler DestroyCalled;

		event EventHandler<MvxValueEventArgs<Bundle>> SaveInstanceStateCalled;
	}
}

namespace MvvmCross.Platforms.Android.Views
{
	/// <summary>An activity with a view model: it gets it in OnCreate (from the intent, or a new one of its view
	/// model type), binds it as data context, and tells it of its lifecycle.</summary>
	public abstract class MvxActivity : Activity, IMvxAndroidView, IMvxEventSourceActivity
	{
		public event EventHandler<MvxValueEventArgs<Bundle>> CreateCalled;

		public event EventHandler StartCalled;

		public event EventHandler ResumeCalled;

		public event EventHandler PauseCalled;

		public event EventHandler StopCalled;

		public event EventHandler DestroyCalled;

		public event EventHandler<MvxValueEventArgs<Bundle>> SaveInstanceStateCalled;

		public IMvxBindingContext BindingContext { get; set; } = new MvxBindingContext();

		public IMvxViewModel ViewModel
		{
			get => BindingContext.DataContext as IMvxViewModel;
			set
			{
				BindingContext.DataContext = value;
				OnViewModelSet();
			}
		}

		protected virtual void OnViewModelSet()
		{
		}

		public override void SetContentView(int layoutResID) => MvxAndroidViewHelper.SetContentView(this, layoutResID, base.SetContentView);

		protected override void OnCreate(Bundle savedInstanceState) => MvxAndroidViewHelper.OnActivityCreate(this, savedInstanceState, base.OnCreate, () => CreateCalled);

		protected override void OnStart() => MvxAndroidViewHelper.OnStart(this, base.OnStart, () => StartCalled);

		protected override void OnResume() => MvxAndroidViewHelper.OnResume(this, base.OnResume, () => ResumeCalled);

		protected override void OnPause() => MvxAndroidViewHelper.OnPause(this, base.OnPause, () => PauseCalled);

		protected override void OnStop() => MvxAndroidViewHelper.OnStop(this, base.OnStop, () => StopCalled);

		protected override void OnDestroy() => MvxAndroidViewHelper.OnDestroy(this, base.OnDestroy, () => DestroyCalled);

		protected override void OnSaveInstanceState(Bundle outState) => MvxAndroidViewHelper.OnActivitySaveInstanceState(this, outState, base.OnSaveInstanceState, () => SaveInstanceStateCalled);
	}

	/// <summary>The launcher activity: sets up MvvmCross (synchronously) and starts the app (IMvxAppStart).</summary>
	public abstract class MvxSplashScreenActivity : MvxActivity
	{
		private readonly int m_resourceId;

		protected MvxSplashScreenActivity(int resourceId = 0)
		{
			m_resourceId = resourceId;
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			if (m_resourceId != 0)
				SetContentView(m_resourceId);
			Mvx.IoCProvider.Resolve<IMvxAppStart>().Start();
		}
	}
}
