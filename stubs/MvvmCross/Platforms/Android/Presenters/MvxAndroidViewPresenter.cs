// Stand-in of MvvmCross (stubs/MvvmCross): the Android presenter (activities, support fragments and dialogs) and its attributes; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using MvvmCross.Exceptions;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using Fragment = Android.Support.V4.App.Fragment;
using DialogFragment = Android.Support.V4.App.DialogFragment;
using FragmentActivity = Android.Support.V4.App.FragmentActivity;

namespace MvvmCross.Platforms.Android.Presenters.Attributes
{
	/// <summary>The view is an activity, started with an intent that carries the request.</summary>
	public class MvxActivityPresentationAttribute : MvxBasePresentationAttribute
	{
	}

	/// <summary>The view is a fragment put in FragmentContentId of the activity whose view model is of
	/// ActivityHostViewModelType (that activity is shown first when it is not the top one).</summary>
	public class MvxFragmentPresentationAttribute : MvxBasePresentationAttribute
	{
		/// <summary>
		/// The parameterless form leaves FragmentContentId at 0, so AddFragment adds the fragment
		/// under its type name with no container view; the library's attribute defaults the content
		/// id to Android.Resource.Id.Content, which makes it replace the activity's content.
		/// </summary>
		public MvxFragmentPresentationAttribute()
		{
		}

		public MvxFragmentPresentationAttribute(Type activityHostViewModelType, int fragmentContentId, bool addToBackStack = false)
		{
			ActivityHostViewModelType = activityHostViewModelType;
			FragmentContentId = fragmentContentId;
			AddToBackStack = addToBackStack;
		}

		public Type ActivityHostViewModelType { get; set; }

		public int FragmentContentId { get; set; }

		public bool AddToBackStack { get; set; }

		/// <summary>Reuse the fragment already in the activity under the same tag, if any.</summary>
		public bool IsCacheableFragment { get; set; }
	}
}

namespace MvvmCross.Platforms.Android.Presenters
{
	public interface IMvxAndroidViewPresenter : IMvxViewPresenter
	{
	}

	/// <summary>Shows a request's view (found in IMvxViewsContainer): activities by intent, support dialog
	/// fragments as dialogs, other support fragments by a fragment transaction honouring
	/// [MvxFragmentPresentation]. The view reads the request (and the loaded view model) from the intent or
	/// the fragment's arguments. Close finishes the activity, or removes the fragment, showing the view model.</summary>
	public class MvxAndroidViewPresenter : IMvxAndroidViewPresenter
	{
		private readonly List<(Type Host, Type ViewType, MvxFragmentPresentationAttribute Attribute, MvxViewModelRequest Request)> m_pending = new List<(Type, Type, MvxFragmentPresentationAttribute, MvxViewModelRequest)>();

		public MvxAndroidViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
		{
			AndroidViewAssemblies = androidViewAssemblies;
			if (Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>() is MvxActivityLifecycleCallbacks callbacks)
				callbacks.ActivityStarted += OnActivityStarted;
		}

		protected IEnumerable<Assembly> AndroidViewAssemblies { get; }

		protected Activity CurrentActivity => Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

		public virtual Task<bool> Show(MvxViewModelRequest request)
		{
			var viewType = Mvx.IoCProvider.Resolve<IMvxViewsContainer>().GetViewType(request.ViewModelType);
			if (typeof(Activity).IsAssignableFrom(viewType))
				ShowActivity(viewType, request);
			else if (typeof(DialogFragment).IsAssignableFrom(viewType))
				ShowDialogFragment(viewType, request);
			else if (typeof(Fragment).IsAssignableFrom(viewType))
				ShowFragment(viewType, viewType.GetCustomAttribute<MvxFragmentPresentationAttribute>() ?? new MvxFragmentPresentationAttribute(), request);
			else
				throw new MvxException($"Cannot present {viewType.Name}: not an activity or a support fragment");
			return Task.FromResult(true);
		}

		public virtual Task<bool> ChangePresentation(MvxPresentationHint hint)
		{
			if (hint is MvxClosePresentationHint closeHint)
				return Close(closeHint.ViewModelToClose);
			// This stub acts only on a close hint and gives false for any other hint; the
			// library's presenter first offers a hint to the handlers added through
			// AddPresentationHintHandler.
			return Task.FromResult(false);
		}

		public virtual Task<bool> Close(IMvxViewModel viewModel)
		{
			var callbacks = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>() as MvxActivityLifecycleCallbacks;
			foreach (var activity in (callbacks?.Activities ?? new[] { CurrentActivity }).Where(x => x != null).Reverse())
			{
				if (activity is FragmentActivity fragmentActivity)
				{
					var manager = fragmentActivity.SupportFragmentManager;
					var fragment = manager.Fragments.LastOrDefault(x => x is IMvxView view && view.ViewModel == viewModel);
					if (fragment != null)
					{
						if (fragment is DialogFragment dialog)
							dialog.DismissAllowingStateLoss();
						else if (fragment.GetType().GetCustomAttribute<MvxFragmentPresentationAttribute>()?.AddToBackStack == true && manager.BackStackEntryCount > 0)
							manager.PopBackStackImmediate();
						else
							manager.BeginTransaction().Remove(fragment).Commit();
						return Task.FromResult(true);
					}
				}

				if (activity is IMvxView activityView && activityView.ViewModel == viewModel)
				{
					activity.Finish();
					return Task.FromResult(true);
				}
			}
			return Task.FromResult(false);
		}

		protected virtual void ShowActivity(Type viewType, MvxViewModelRequest request)
		{
			var activity = CurrentActivity;
			var intent = new Intent(activity ?? Application.Context, viewType);
			intent.PutExtras(MvxAndroidViewHelper.ToBundle(request));
			if (activity == null)
			{
				intent.AddFlags(ActivityFlags.NewTask);
				Application.Context.StartActivity(intent);
			}
			else
			{
				activity.StartActivity(intent);
			}
		}

		protected virtual void ShowDialogFragment(Type viewType, MvxViewModelRequest request)
		{
			var activity = CurrentActivity as FragmentActivity ?? throw new MvxException($"No support activity to show {viewType.Name}");
			var dialog = (DialogFragment)Activator.CreateInstance(viewType);
			dialog.Arguments = MvxAndroidViewHelper.ToBundle(request);
			dialog.Show(activity.SupportFragmentManager, viewType.Name);
		}

		protected virtual void ShowFragment(Type viewType, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
		{
			var host = attribute.ActivityHostViewModelType;
			var activity = CurrentActivity as FragmentActivity;
			if (host != null && !(activity is IMvxView view && host.IsInstanceOfType(view.ViewModel)))
			{
				lock (m_pending)
					m_pending.Add((host, viewType, attribute, request));
				Show(new MvxViewModelRequest(host));
				return;
			}

			if (activity == null)
				throw new MvxException($"No support activity to show {viewType.Name}");
			AddFragment(activity, viewType, attribute, request);
		}

		private static void AddFragment(FragmentActivity activity, Type viewType, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
		{
			var manager = activity.SupportFragmentManager;
			var fragment = attribute.IsCacheableFragment ? manager.FindFragmentByTag(viewType.Name) : null;
			if (fragment is IMvxView cached)
				cached.ViewModel = MvxAndroidViewHelper.LoadViewModel(MvxAndroidViewHelper.ToBundle(request), null, null);
			else
				fragment = (Fragment)Activator.CreateInstance(viewType);
			if (fragment.Arguments == null)
				fragment.Arguments = MvxAndroidViewHelper.ToBundle(request);

			var transaction = attribute.FragmentContentId == 0
				? manager.BeginTransaction().Add(fragment, viewType.Name)
				: manager.BeginTransaction().Replace(attribute.FragmentContentId, fragment, viewType.Name);
			if (attribute.AddToBackStack)
				transaction.AddToBackStack(viewType.Name);
			transaction.Commit();
		}

		/// <summary>Shows the fragments that were waiting for this host activity.</summary>
		private void OnActivityStarted(object sender, MvxActivityLifecycleCallbacks.ActivityEventArgs e)
		{
			if (!(e.Activity is FragmentActivity activity) || !(activity is IMvxView view) || view.ViewModel == null)
				return;

			List<(Type Host, Type ViewType, MvxFragmentPresentationAttribute Attribute, MvxViewModelRequest Request)> ready;
			lock (m_pending)
			{
				ready = m_pending.Where(x => x.Host.IsInstanceOfType(view.ViewModel)).ToList();
				m_pending.RemoveAll(ready.Contains);
			}
			foreach (var item in ready)
				AddFragment(activity, item.ViewType, item.Attribute, item.Request);
		}
	}
}
