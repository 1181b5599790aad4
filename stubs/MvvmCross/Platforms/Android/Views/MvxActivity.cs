// Stand-in of MvvmCross (stubs/MvvmCross): the plain Mvx activity, the splash screen, and activity lifecycle events; not the real library.
using System;
using Android.App;
using Android.OS;
using MvvmCross.Base;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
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

		/// <summary>Inflates the layout and binds its MvxBind attributes to the view model.</summary>
		public override void SetContentView(int layoutResID)
		{
			base.SetContentView(layoutResID);
			var content = (ViewGroup)FindViewById(global::Android.Resource.Id.Content);
			for (var index = 0; index < content.ChildCount; index++)
				MvxAndroidBindingInflater.BindLayoutViews(this, content.GetChildAt(index));
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			MvxAndroidViewHelper.OnActivityCreate(this, this, savedInstanceState);
			CreateCalled?.Invoke(this, new MvxValueEventArgs<Bundle>(savedInstanceState));
		}

		protected override void OnStart()
		{
			base.OnStart();
			StartCalled?.Invoke(this, EventArgs.Empty);
			ViewModel?.ViewAppearing();
		}

		protected override void OnResume()
		{
			base.OnResume();
			ResumeCalled?.Invoke(this, EventArgs.Empty);
			ViewModel?.ViewAppeared();
		}

		protected override void OnPause()
		{
			ViewModel?.ViewDisappearing();
			PauseCalled?.Invoke(this, EventArgs.Empty);
			base.OnPause();
		}

		protected override void OnStop()
		{
			ViewModel?.ViewDisappeared();
			StopCalled?.Invoke(this, EventArgs.Empty);
			base.OnStop();
		}

		protected override void OnDestroy()
		{
			DestroyCalled?.Invoke(this, EventArgs.Empty);
			MvxAndroidViewHelper.OnDestroy(this, ViewModel, IsFinishing);
			base.OnDestroy();
		}

		protected override void OnSaveInstanceState(Bundle outState)
		{
			MvxAndroidViewHelper.OnActivitySaveInstanceState(this, outState);
			SaveInstanceStateCalled?.Invoke(this, new MvxValueEventArgs<Bundle>(outState));
			base.OnSaveInstanceState(outState);
		}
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
