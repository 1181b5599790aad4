// Stand-in of MvvmCross (stubs/MvvmCross): the Mvx activity over AppCompatActivity; not the real library.
using System;
using Android.OS;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Base;
using MvvmCross.ViewModels;

namespace MvvmCross.Droid.Support.V7.AppCompat
{
	/// <summary>A support-library activity with a view model; it behaves as MvxActivity.</summary>
	public abstract class MvxAppCompatActivity : global::Android.Support.V7.App.AppCompatActivity, IMvxAndroidView, IMvxEventSourceActivity
	{
		public event EventHandler<MvxValueEventArgs<Bundle>> CreateCalled;

		public event EventHandler StartCalled;

		public event EventHandler ResumeCalled;

		public event EventHandler PauseCalled;

		public event EventHandler StopCalled;

		public event EventHandler DestroyCalled;

		public event EventHandler<MvxValueEventArgs<Bundle>> SaveInstanceStateCalled;

		/// <summary>
		/// Unlike the library activity, whose constructor gives it an MvxAndroidBindingContext and
		/// which also has a DataContext property, this stub starts with a plain MvxBindingContext
		/// and holds the view model only in BindingContext.DataContext.
		/// </summary>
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

	public abstract class MvxAppCompatActivity<TViewModel> : MvxAppCompatActivity
		where TViewModel : class, IMvxViewModel
	{
		public new TViewModel ViewModel
		{
			get => (TViewModel)base.ViewModel;
			set => base.ViewModel = value;
		}
	}
}
