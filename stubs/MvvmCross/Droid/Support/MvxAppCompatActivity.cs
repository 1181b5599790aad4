// Stand-in of MvvmCross (stubs/MvvmCross): the Mvx activity over AppCompatActivity; not the real library.
using System;
using Android.OS;
using MvvmCross.Base;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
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
