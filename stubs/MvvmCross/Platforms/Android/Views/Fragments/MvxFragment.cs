// Stand-in of MvvmCross (stubs/MvvmCross): support-library fragments with view models, their events and helpers; not the real library.
using System;
using Android.OS;
using Android.Views;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments.EventSource;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Views.Fragments
{
	public interface IMvxFragmentView : IMvxView, IMvxBindingContextOwner
	{
		string UniqueImmutableCacheTag { get; }
	}

	/// <summary>
	/// Only five lifecycle events are declared here; the MvvmCross interface also has events for
	/// view creation, resume and pause, among others.
	/// </summary>
	public interface IMvxEventSourceFragment
	{
		event EventHandler<MvxValueEventArgs<Bundle>> CreateCalled;

		event EventHandler StartCalled;

		event EventHandler StopCalled;

		event EventHandler DestroyCalled;

		event EventHandler<MvxValueEventArgs<Bundle>> SaveInstanceStateCalled;
	}

	/// <summary>A fragment with a view model: given at the start of OnCreate by its arguments (from the presenter), bound as data context, told of the lifecycle.</summary>
	public abstract class MvxFragment : MvxEventSourceFragment, IMvxFragmentView
	{
		private readonly string m_cacheTag = Guid.NewGuid().ToString();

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

		public string UniqueImmutableCacheTag => Tag ?? m_cacheTag;

		public virtual void OnViewModelSet()
		{
		}

		public void EnsureBindingContextIsSet()
		{
			BindingContext = BindingContext ?? new MvxBindingContext();
		}

		public View BindingInflate(int resourceId, ViewGroup viewGroup)
		{
			return BindingInflate(resourceId, viewGroup, false);
		}

		public View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
		{
			return MvxAndroidBindingInflater.BindingInflate(this, Activity, resourceId, viewGroup, attachToRoot);
		}

		public override void OnCreate(Bundle savedInstanceState) => MvxAndroidViewHelper.OnFragmentCreate(this, savedInstanceState, base.OnCreate);

		public override void OnStart() => MvxAndroidViewHelper.OnStart(this, base.OnStart);

		public override void OnResume() => MvxAndroidViewHelper.OnResume(this, base.OnResume);

		public override void OnPause() => MvxAndroidViewHelper.OnPause(this, base.OnPause);

		public override void OnStop() => MvxAndroidViewHelper.OnStop(this, base.OnStop);

		public override void OnDestroy() => MvxAndroidViewHelper.OnDestroy(this, base.OnDestroy);
	}

	/// <summary>A dialog fragment with a view model, as MvxFragment.</summary>
	public abstract class MvxDialogFragment : global::Android.Support.V4.App.DialogFragment, IMvxFragmentView, IMvxEventSourceFragment
	{
		public event EventHandler<MvxValueEventArgs<Bundle>> CreateCalled;

		public event EventHandler StartCalled;

		public event EventHandler StopCalled;

		public event EventHandler DestroyCalled;

		public event EventHandler<MvxValueEventArgs<Bundle>> SaveInstanceStateCalled;

		private readonly string m_cacheTag = Guid.NewGuid().ToString();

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

		public string UniqueImmutableCacheTag => Tag ?? m_cacheTag;

		public virtual void OnViewModelSet()
		{
		}

		public void EnsureBindingContextIsSet()
		{
			BindingContext = BindingContext ?? new MvxBindingContext();
		}

		public View BindingInflate(int resourceId, ViewGroup viewGroup)
		{
			return BindingInflate(resourceId, viewGroup, false);
		}

		public View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
		{
			return MvxAndroidBindingInflater.BindingInflate(this, Activity, resourceId, viewGroup, attachToRoot);
		}

		public override void OnCreate(Bundle savedInstanceState) => MvxAndroidViewHelper.OnFragmentCreate(this, savedInstanceState, base.OnCreate, () => CreateCalled);

		public override void OnStart() => MvxAndroidViewHelper.OnStart(this, base.OnStart, () => StartCalled);

		public override void OnResume() => MvxAndroidViewHelper.OnResume(this, base.OnResume);

		public override void OnPause() => MvxAndroidViewHelper.OnPause(this, base.OnPause);

		public override void OnStop() => MvxAndroidViewHelper.OnStop(this, base.OnStop, () => StopCalled);

		public override void OnDestroy() => MvxAndroidViewHelper.OnDestroy(this, base.OnDestroy, () => DestroyCalled);

		public override void OnSaveInstanceState(Bundle outState)
		{
			SaveInstanceStateCalled?.Invoke(this, new MvxValueEventArgs<Bundle>(outState));
			base.OnSaveInstanceState(outState);
		}
	}

	/// <summary>Listens to a fragment's create and save-state events (it lives as long as the fragment).</summary>
	public class MvxBaseFragmentAdapter
	{
		/// <summary>
		/// Only the create and save-state events get handlers here; the MvvmCross adapter also has
		/// handlers for other fragment lifecycle events, such as view creation and destruction.
		/// </summary>
		public MvxBaseFragmentAdapter(IMvxEventSourceFragment eventSource)
		{
			Fragment = eventSource as global::Android.Support.V4.App.Fragment ?? throw new ArgumentException("eventSource must be a support Fragment", nameof(eventSource));
			eventSource.CreateCalled += HandleCreateCalled;
			eventSource.SaveInstanceStateCalled += HandleSaveInstanceStateCalled;
		}

		protected global::Android.Support.V4.App.Fragment Fragment { get; }

		protected virtual void HandleCreateCalled(object sender, MvxValueEventArgs<Bundle> bundleArgs)
		{
		}

		protected virtual void HandleSaveInstanceStateCalled(object sender, MvxValueEventArgs<Bundle> bundleArgs)
		{
		}
	}

	public static class MvxFragmentExtensions
	{
		public static void EnsureSetupInitialized(this IMvxFragmentView fragmentView)
		{
			MvxAndroidViewHelper.EnsureSetupInitialized((fragmentView as global::Android.Support.V4.App.Fragment)?.Activity);
		}

		/// <summary>Unless the fragment has a view model, loads one for the request (or the fragment's view model
		/// type) with the saved state.</summary>
		public static void OnCreate(this IMvxFragmentView fragmentView, IMvxBundle bundle, MvxViewModelRequest request = null)
		{
			if (fragmentView.ViewModel != null)
				return;
			if (request == null)
			{
				var viewModelType = Mvx.IoCProvider.Resolve<IMvxViewModelTypeFinder>().FindTypeOrNull(fragmentView.GetType());
				if (viewModelType == null)
					return;
				request = new MvxViewModelRequest(viewModelType);
			}
			fragmentView.ViewModel = Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(request, bundle);
		}

		/// <summary>The view model's saved state.</summary>
		public static IMvxBundle CreateSaveStateBundle(this IMvxFragmentView fragmentView)
		{
			var bundle = new MvxBundle();
			fragmentView.ViewModel?.SaveState(bundle);
			return bundle;
		}
	}
}

namespace MvvmCross.Platforms.Android.Views.Fragments.EventSource
{
	/// <summary>A support fragment that raises its lifecycle as events.</summary>
	public abstract class MvxEventSourceFragment : global::Android.Support.V4.App.Fragment, IMvxEventSourceFragment
	{
		public event EventHandler<MvxValueEventArgs<Bundle>> CreateCalled;

		public event EventHandler StartCalled;

		public event EventHandler StopCalled;

		public event EventHandler DestroyCalled;

		public event EventHandler<MvxValueEventArgs<Bundle>> SaveInstanceStateCalled;

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			CreateCalled?.Invoke(this, new MvxValueEventArgs<Bundle>(savedInstanceState));
		}

		public override void OnStart()
		{
			base.OnStart();
			StartCalled?.Invoke(this, EventArgs.Empty);
		}

		public override void OnStop()
		{
			StopCalled?.Invoke(this, EventArgs.Empty);
			base.OnStop();
		}

		public override void OnDestroy()
		{
			DestroyCalled?.Invoke(this, EventArgs.Empty);
			base.OnDestroy();
		}

		public override void OnSaveInstanceState(Bundle outState)
		{
			SaveInstanceStateCalled?.Invoke(this, new MvxValueEventArgs<Bundle>(outState));
			base.OnSaveInstanceState(outState);
		}
	}
}
