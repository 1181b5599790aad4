// Stand-in of MvvmCross (stubs/MvvmCross): the Leanback fragments with view models; not the real library.
using System;
using Android.OS;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using LeanbackApp = Android.Support.V17.Leanback.App;

namespace MvvmCross.Droid.Support.V17.Leanback.Fragments
{
	/// <summary>A Leanback BrowseSupportFragment with a view model, as MvxFragment.</summary>
	public abstract class MvxBrowseSupportFragment : LeanbackApp.BrowseSupportFragment, IMvxFragmentView
	{
		private readonly string m_cacheTag = Guid.NewGuid().ToString();

		/// <summary>
		/// This fragment and the four below it have no DataContext property, unlike the library's
		/// Mvx fragments; the view model is held only in BindingContext.DataContext. Each starts
		/// with a plain MvxBindingContext.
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

		public string UniqueImmutableCacheTag => Tag ?? m_cacheTag;

		public virtual void OnViewModelSet()
		{
		}

		public override void OnCreate(Bundle savedInstanceState) => MvxAndroidViewHelper.OnFragmentCreate(this, savedInstanceState, base.OnCreate);

		public override void OnStart() => MvxAndroidViewHelper.OnStart(this, base.OnStart);

		public override void OnResume() => MvxAndroidViewHelper.OnResume(this, base.OnResume);

		public override void OnPause() => MvxAndroidViewHelper.OnPause(this, base.OnPause);

		public override void OnStop() => MvxAndroidViewHelper.OnStop(this, base.OnStop);

		public override void OnDestroy() => MvxAndroidViewHelper.OnDestroy(this, base.OnDestroy);
	}

	/// <summary>A Leanback DetailsSupportFragment with a view model, as MvxFragment.</summary>
	public abstract class MvxDetailsSupportFragment : LeanbackApp.DetailsSupportFragment, IMvxFragmentView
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

		public override void OnCreate(Bundle savedInstanceState) => MvxAndroidViewHelper.OnFragmentCreate(this, savedInstanceState, base.OnCreate);

		public override void OnStart() => MvxAndroidViewHelper.OnStart(this, base.OnStart);

		public override void OnResume() => MvxAndroidViewHelper.OnResume(this, base.OnResume);

		public override void OnPause() => MvxAndroidViewHelper.OnPause(this, base.OnPause);

		public override void OnStop() => MvxAndroidViewHelper.OnStop(this, base.OnStop);

		public override void OnDestroy() => MvxAndroidViewHelper.OnDestroy(this, base.OnDestroy);
	}

	/// <summary>A Leanback SearchSupportFragment with a view model, as MvxFragment.</summary>
	public abstract class MvxSearchSupportFragment : LeanbackApp.SearchSupportFragment, IMvxFragmentView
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

		public override void OnCreate(Bundle savedInstanceState) => MvxAndroidViewHelper.OnFragmentCreate(this, savedInstanceState, base.OnCreate);

		public override void OnStart() => MvxAndroidViewHelper.OnStart(this, base.OnStart);

		public override void OnResume() => MvxAndroidViewHelper.OnResume(this, base.OnResume);

		public override void OnPause() => MvxAndroidViewHelper.OnPause(this, base.OnPause);

		public override void OnStop() => MvxAndroidViewHelper.OnStop(this, base.OnStop);

		public override void OnDestroy() => MvxAndroidViewHelper.OnDestroy(this, base.OnDestroy);
	}

	/// <summary>A Leanback GuidedStepSupportFragment with a view model, as MvxFragment.</summary>
	public abstract class MvxGuidedStepSupportFragment : LeanbackApp.GuidedStepSupportFragment, IMvxFragmentView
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

		public override void OnCreate(Bundle savedInstanceState) => MvxAndroidViewHelper.OnFragmentCreate(this, savedInstanceState, base.OnCreate);

		public override void OnStart() => MvxAndroidViewHelper.OnStart(this, base.OnStart);

		public override void OnResume() => MvxAndroidViewHelper.OnResume(this, base.OnResume);

		public override void OnPause() => MvxAndroidViewHelper.OnPause(this, base.OnPause);

		public override void OnStop() => MvxAndroidViewHelper.OnStop(this, base.OnStop);

		public override void OnDestroy() => MvxAndroidViewHelper.OnDestroy(this, base.OnDestroy);
	}

	/// <summary>A Leanback PlaybackSupportFragment with a view model, as MvxFragment.</summary>
	public abstract class MvxPlaybackSupportFragment : LeanbackApp.PlaybackSupportFragment, IMvxFragmentView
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

		public override void OnCreate(Bundle savedInstanceState) => MvxAndroidViewHelper.OnFragmentCreate(this, savedInstanceState, base.OnCreate);

		public override void OnStart() => MvxAndroidViewHelper.OnStart(this, base.OnStart);

		public override void OnResume() => MvxAndroidViewHelper.OnResume(this, base.OnResume);

		public override void OnPause() => MvxAndroidViewHelper.OnPause(this, base.OnPause);

		public override void OnStop() => MvxAndroidViewHelper.OnStop(this, base.OnStop);

		public override void OnDestroy() => MvxAndroidViewHelper.OnDestroy(this, base.OnDestroy);
	}
}
