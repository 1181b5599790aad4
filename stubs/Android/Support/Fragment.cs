// Stand-in for the support fragments of Android.Support.V4.App (stubs/Android): Fragment, DialogFragment, FragmentManager and FragmentTransaction over the shared fragment engine; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.App;

namespace Android.Support.V4.App
{
	public class Fragment : Java.Lang.Object, IFragmentPeer
	{
		private readonly FragmentRecord m_record = new FragmentRecord();
		private FragmentManager m_childManager;

		public Fragment()
		{
		}

		protected Fragment(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		internal FragmentRecord Record => m_record;

		FragmentRecord IFragmentPeer.Record => m_record;

		public FragmentActivity Activity => m_record.Activity as FragmentActivity;

		public virtual Context Context => m_record.Activity;

		public virtual Bundle Arguments
		{
			get => m_record.Arguments;
			set => m_record.Arguments = value;
		}

		public virtual FragmentManager FragmentManager => m_record.Manager?.Owner as FragmentManager;

		public FragmentManager ChildFragmentManager
		{
			get
			{
				if (m_childManager == null)
				{
					m_record.Children = m_record.Children ?? new FragmentManagerCore(m_record.Activity, this);
					m_childManager = new FragmentManager(m_record.Children);
				}
				return m_childManager;
			}
		}

		public virtual Fragment ParentFragment => m_record.Parent as Fragment;

		public Resources Resources => DeviceHost.ResourcesInstance;

		public virtual View View => m_record.View;

		public string Tag => m_record.Tag;

		public int Id => m_record.ContainerId;

		public bool IsAdded => m_record.Added && m_record.Activity != null;

		public bool IsHidden => m_record.Hidden;

		public bool IsResumed => m_record.State == FragmentLifecycle.Resumed;

		public bool IsVisible => IsAdded && !IsHidden && m_record.View != null && m_record.View.IsShown;

		public string GetString(int resId) => Resources.GetString(resId);

		public virtual void SetHasOptionsMenu(bool hasMenu)
		{
			m_record.HasOptionsMenu = hasMenu;
			m_record.Activity?.InvalidateOptionsMenu();
		}

		public virtual void StartActivity(Intent intent) => Activity.StartActivity(intent);

		public virtual void StartActivityForResult(Intent intent, int requestCode) => ((Android.App.Activity)m_record.Activity).StartActivityFromFragment(this, intent, requestCode);

		/// <summary>Creates a fragment from its class name (full .NET name, or Java name with the namespace in lower case).</summary>
		public static Fragment Instantiate(Context context, string fname, Bundle args)
		{
			var fragment = (Fragment)Activator.CreateInstance(FragmentTypes.Find(fname));
			fragment.Arguments = args;
			return fragment;
		}

		public virtual void OnAttach(Context context)
		{
		}

		public virtual void OnAttach(Android.App.Activity activity)
		{
		}

		public virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

		public virtual void OnViewCreated(View view, Bundle savedInstanceState)
		{
		}

		public virtual void OnActivityCreated(Bundle savedInstanceState)
		{
		}

		public virtual void OnStart()
		{
		}

		public virtual void OnResume()
		{
		}

		public virtual void OnPause()
		{
		}

		public virtual void OnStop()
		{
		}

		public virtual void OnDestroyView()
		{
		}

		public virtual void OnDestroy()
		{
		}

		public virtual void OnDetach()
		{
		}

		public virtual void OnSaveInstanceState(Bundle outState)
		{
		}

		public virtual void OnHiddenChanged(bool hidden)
		{
		}

		public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
		}

		public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

		public virtual void OnActivityResult(int requestCode, int resultCode, Intent data)
		{
		}

		internal virtual Dialog CreateDialog(Bundle savedInstanceState) => null;

		void IFragmentPeer.PerformAttach(Android.App.Activity activity)
		{
			OnAttach((Context)activity);
			OnAttach(activity);
		}

		void IFragmentPeer.PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

		View IFragmentPeer.PerformCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = OnCreateView(inflater, container, savedInstanceState);
			m_record.View = view;
			if (view != null)
				OnViewCreated(view, savedInstanceState);
			return view;
		}

		void IFragmentPeer.PerformActivityCreated(Bundle savedInstanceState) => OnActivityCreated(savedInstanceState);

		void IFragmentPeer.PerformStart() => OnStart();

		void IFragmentPeer.PerformResume() => OnResume();

		void IFragmentPeer.PerformPause() => OnPause();

		void IFragmentPeer.PerformStop() => OnStop();

		void IFragmentPeer.PerformDestroyView() => OnDestroyView();

		void IFragmentPeer.PerformDestroy() => OnDestroy();

		void IFragmentPeer.PerformDetach() => OnDetach();

		void IFragmentPeer.PerformHiddenChanged(bool hidden) => OnHiddenChanged(hidden);

		void IFragmentPeer.PerformCreateOptionsMenu(IMenu menu, MenuInflater inflater) => OnCreateOptionsMenu(menu, inflater);

		bool IFragmentPeer.PerformOptionsItemSelected(IMenuItem item) => OnOptionsItemSelected(item);

		void IFragmentPeer.PerformActivityResult(int requestCode, int resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

		Dialog IFragmentPeer.CreateDialog(Bundle savedInstanceState) => CreateDialog(savedInstanceState);
	}

	/// <summary>A fragment shown as a dialog: its view (if any) goes into the dialog from OnCreateDialog.</summary>
	public class DialogFragment : Fragment
	{
		public DialogFragment()
		{
			Record.ShowsDialog = true;
		}

		protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
			Record.ShowsDialog = true;
		}

		public Dialog Dialog => Record.Dialog;

		public virtual bool Cancelable { get; set; } = true;

		public virtual bool ShowsDialog
		{
			get => Record.ShowsDialog;
			set => Record.ShowsDialog = value;
		}

		public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

		public virtual void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();

		public virtual int Show(FragmentTransaction transaction, string tag) => transaction.Add(this, tag).Commit();

		public virtual void Dismiss() => DismissInternal();

		public virtual void DismissAllowingStateLoss() => DismissInternal();

		public virtual void OnCancel(IDialogInterface dialog)
		{
		}

		public virtual void OnDismiss(IDialogInterface dialog)
		{
		}

		private void DismissInternal()
		{
			Record.Dialog?.DismissQuietly();
			if (Record.Added)
				FragmentManager?.BeginTransaction().Remove(this).CommitAllowingStateLoss();
		}

		internal override Dialog CreateDialog(Bundle savedInstanceState)
		{
			var dialog = OnCreateDialog(savedInstanceState);
			if (!Cancelable)
				dialog.SetCancelable(false);
			dialog.OwnerCanceled = () => OnCancel(dialog);
			dialog.OwnerDismissed = () =>
			{
				OnDismiss(dialog);
				if (Record.Added)
					FragmentManager?.BeginTransaction().Remove(this).CommitAllowingStateLoss();
			};
			return dialog;
		}
	}

	public class FragmentManager : Java.Lang.Object
	{
		internal FragmentManager(FragmentManagerCore core)
		{
			Core = core;
			core.Owner = this;
		}

		internal FragmentManagerCore Core { get; }

		public event EventHandler BackStackChanged
		{
			add => Core.BackStackChanged += value;
			remove => Core.BackStackChanged -= value;
		}

		public virtual int BackStackEntryCount => Core.BackStackCount;

		public virtual IList<Fragment> Fragments => Core.Fragments.OfType<Fragment>().ToList();

		public virtual FragmentTransaction BeginTransaction() => new FragmentTransaction(new FragmentTransactionCore(Core));

		public virtual Fragment FindFragmentById(int id) => Core.FindById(id) as Fragment;

		public virtual Fragment FindFragmentByTag(string tag) => Core.FindByTag(tag) as Fragment;

		public virtual void PopBackStack() => Core.Enqueue(() => Core.PopBackStack());

		public virtual bool PopBackStackImmediate()
		{
			Core.ExecutePending();
			return Core.PopBackStack();
		}

		public virtual bool ExecutePendingTransactions() => Core.ExecutePending();
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		private readonly FragmentTransactionCore m_core;

		internal FragmentTransaction(FragmentTransactionCore core)
		{
			m_core = core;
		}

		public virtual FragmentTransaction Add(Fragment fragment, string tag) => Do(FragmentOperation.Add, fragment, 0, tag);

		public virtual FragmentTransaction Add(int containerViewId, Fragment fragment) => Do(FragmentOperation.Add, fragment, containerViewId, null);

		public virtual FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Do(FragmentOperation.Add, fragment, containerViewId, tag);

		public virtual FragmentTransaction Replace(int containerViewId, Fragment fragment) => Do(FragmentOperation.Replace, fragment, containerViewId, null);

		public virtual FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Do(FragmentOperation.Replace, fragment, containerViewId, tag);

		public virtual FragmentTransaction Remove(Fragment fragment) => Do(FragmentOperation.Remove, fragment, 0, null);

		public virtual FragmentTransaction Show(Fragment fragment) => Do(FragmentOperation.Show, fragment, 0, null);

		public virtual FragmentTransaction Hide(Fragment fragment) => Do(FragmentOperation.Hide, fragment, 0, null);

		public virtual FragmentTransaction AddToBackStack(string name)
		{
			m_core.AddToBackStack = true;
			m_core.Name = name;
			return this;
		}

		public virtual FragmentTransaction SetCustomAnimations(int enter, int exit) => this;

		public virtual FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;

		public virtual int Commit() => m_core.Commit(false);

		public virtual int CommitAllowingStateLoss() => m_core.Commit(false);

		public virtual void CommitNow() => m_core.Commit(true);

		private FragmentTransaction Do(FragmentOperation operation, Fragment fragment, int containerId, string tag)
		{
			m_core.Add(operation, fragment, containerId, tag);
			return this;
		}
	}
}
