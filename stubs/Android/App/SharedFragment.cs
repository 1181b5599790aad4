// Stand-in for Android (stubs/Android): what the framework (Android.App) and support (Android.Support.V4.App) fragment families share, written once over their types; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
	/// <summary>A fragment of either family over the shared fragment engine; TFragment and TManager are the family's
	/// Fragment and FragmentManager.</summary>
	public abstract class SharedFragment<TFragment, TManager> : Java.Lang.Object, IFragmentPeer
		where TFragment : SharedFragment<TFragment, TManager>
		where TManager : Java.Lang.Object
	{
		private readonly FragmentRecord m_record = new FragmentRecord();
		private TManager m_childManager;

		private protected SharedFragment()
		{
		}

		private protected SharedFragment(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		internal FragmentRecord Record => m_record;

		FragmentRecord IFragmentPeer.Record => m_record;

		public virtual Context Context => m_record.Activity;

		public virtual Bundle Arguments
		{
			get => m_record.Arguments;
			// Arguments can be replaced at any time in this stub; Android throws
			// IllegalStateException when the fragment is already active and its state is saved.
			set => m_record.Arguments = value;
		}

		public virtual TManager FragmentManager => m_record.Manager?.Owner as TManager;

		public TManager ChildFragmentManager
		{
			get
			{
				if (m_childManager == null)
				{
					m_record.Children = m_record.Children ?? new FragmentManagerCore(m_record.Activity, this);
					m_childManager = NewManager(m_record.Children);
				}
				return m_childManager;
			}
		}

		public virtual TFragment ParentFragment => m_record.Parent as TFragment;

		/// <summary>
		/// Resources are returned here even when the fragment is not attached; Android's Fragment
		/// throws IllegalStateException ("not attached to Activity") in that case.
		/// </summary>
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

		public virtual void StartActivity(Intent intent) => m_record.Activity.StartActivity(intent);

		public virtual void StartActivityForResult(Intent intent, int requestCode) => m_record.Activity.StartActivityFromFragment(this, intent, requestCode);

		/// <summary>Creates a fragment from its class name (full .NET name, or Java name with the namespace in lower case).</summary>
		public static TFragment Instantiate(Context context, string fname, Bundle args)
		{
			var fragment = (TFragment)Activator.CreateInstance(FragmentTypes.Find(fname));
			fragment.Arguments = args;
			return fragment;
		}

		public virtual void OnAttach(Context context)
		{
		}

		public virtual void OnAttach(Activity activity)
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

		/// <summary>The family's FragmentManager over a manager core.</summary>
		internal abstract TManager NewManager(FragmentManagerCore core);

		/// <summary>Calls the family's OnActivityResult (their result code types differ).</summary>
		internal abstract void PerformActivityResult(int requestCode, int resultCode, Intent data);

		internal virtual Dialog CreateDialog(Bundle savedInstanceState) => null;

		void IFragmentPeer.PerformAttach(Activity activity)
		{
			// Both overloads are always called here, one after the other. In Android, the base
			// OnAttach(Context) is what calls OnAttach(Activity), so an override of
			// OnAttach(Context) that skips the base call would not reach OnAttach(Activity) there.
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

		void IFragmentPeer.PerformActivityResult(int requestCode, int resultCode, Intent data) => PerformActivityResult(requestCode, resultCode, data);

		Dialog IFragmentPeer.CreateDialog(Bundle savedInstanceState) => CreateDialog(savedInstanceState);
	}

	/// <summary>What a DialogFragment of either family does with its dialog.</summary>
	internal static class DialogFragments
	{
		public static void Dismiss(IFragmentPeer fragment)
		{
			fragment.Record.Dialog?.DismissQuietly();
			RemoveIfAdded(fragment);
		}

		/// <summary>Ties the dialog OnCreateDialog made to its fragment: cancel and dismiss reach OnCancel and OnDismiss,
		/// and a dismissed dialog removes its fragment.</summary>
		public static Dialog Attach(IFragmentPeer fragment, Dialog dialog, bool cancelable, Action<IDialogInterface> onCancel, Action<IDialogInterface> onDismiss)
		{
			if (!cancelable)
				dialog.SetCancelable(false);
			dialog.OwnerCanceled = () => onCancel(dialog);
			dialog.OwnerDismissed = () =>
			{
				onDismiss(dialog);
				RemoveIfAdded(fragment);
			};
			return dialog;
		}

		/// <summary>As FragmentManager.BeginTransaction().Remove(fragment).CommitAllowingStateLoss().</summary>
		private static void RemoveIfAdded(IFragmentPeer fragment)
		{
			var manager = fragment.Record.Manager;
			if (!fragment.Record.Added || manager == null)
				return;
			var transaction = new FragmentTransactionCore(manager);
			transaction.Add(FragmentOperation.Remove, fragment);
			transaction.Commit(false);
		}
	}

	/// <summary>A fragment manager of either family; TFragment and TTransaction are the family's Fragment and FragmentTransaction.</summary>
	public abstract class SharedFragmentManager<TFragment, TTransaction> : Java.Lang.Object
		where TFragment : Java.Lang.Object
	{
		private protected SharedFragmentManager(FragmentManagerCore core)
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

		public virtual IList<TFragment> Fragments => Core.Fragments.OfType<TFragment>().ToList();

		public virtual TTransaction BeginTransaction() => NewTransaction(new FragmentTransactionCore(Core));

		public virtual TFragment FindFragmentById(int id) => Core.FindById(id) as TFragment;

		public virtual TFragment FindFragmentByTag(string tag) => Core.FindByTag(tag) as TFragment;

		public virtual void PopBackStack() => Core.Enqueue(() => Core.PopBackStack());

		public virtual bool PopBackStackImmediate()
		{
			Core.ExecutePending();
			return Core.PopBackStack();
		}

		public virtual bool ExecutePendingTransactions() => Core.ExecutePending();

		/// <summary>The family's FragmentTransaction over a transaction core.</summary>
		internal abstract TTransaction NewTransaction(FragmentTransactionCore core);
	}

	/// <summary>A fragment transaction of either family; TFragment and TTransaction are the family's Fragment and FragmentTransaction.</summary>
	public abstract class SharedFragmentTransaction<TFragment, TTransaction> : Java.Lang.Object
		where TFragment : Java.Lang.Object
		where TTransaction : SharedFragmentTransaction<TFragment, TTransaction>
	{
		private readonly FragmentTransactionCore m_core;

		private protected SharedFragmentTransaction(FragmentTransactionCore core)
		{
			m_core = core;
		}

		public virtual TTransaction Add(TFragment fragment, string tag) => Do(FragmentOperation.Add, fragment, 0, tag);

		public virtual TTransaction Add(int containerViewId, TFragment fragment) => Do(FragmentOperation.Add, fragment, containerViewId, null);

		public virtual TTransaction Add(int containerViewId, TFragment fragment, string tag) => Do(FragmentOperation.Add, fragment, containerViewId, tag);

		public virtual TTransaction Replace(int containerViewId, TFragment fragment) => Do(FragmentOperation.Replace, fragment, containerViewId, null);

		public virtual TTransaction Replace(int containerViewId, TFragment fragment, string tag) => Do(FragmentOperation.Replace, fragment, containerViewId, tag);

		public virtual TTransaction Remove(TFragment fragment) => Do(FragmentOperation.Remove, fragment, 0, null);

		public virtual TTransaction Show(TFragment fragment) => Do(FragmentOperation.Show, fragment, 0, null);

		public virtual TTransaction Hide(TFragment fragment) => Do(FragmentOperation.Hide, fragment, 0, null);

		public virtual TTransaction AddToBackStack(string name)
		{
			m_core.AddToBackStack = true;
			m_core.Name = name;
			return (TTransaction)this;
		}

		/// <summary>
		/// The animation ids are ignored in this stub; Android plays these animations when
		/// fragments enter, exit and are popped.
		/// </summary>
		public virtual TTransaction SetCustomAnimations(int enter, int exit) => (TTransaction)this;

		public virtual TTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => (TTransaction)this;

		/// <summary>
		/// Commit never checks for saved state in this stub, so it acts the same as
		/// CommitAllowingStateLoss. Android throws IllegalStateException for a commit after
		/// OnSaveInstanceState.
		/// </summary>
		public virtual int Commit() => m_core.Commit(false);

		public virtual int CommitAllowingStateLoss() => m_core.Commit(false);

		/// <summary>
		/// CommitNow accepts a transaction marked AddToBackStack in this stub and puts it on the
		/// back stack; Android throws IllegalStateException for such a transaction.
		/// </summary>
		public virtual void CommitNow() => m_core.Commit(true);

		private TTransaction Do(FragmentOperation operation, TFragment fragment, int containerId, string tag)
		{
			m_core.Add(operation, (IFragmentPeer)fragment, containerId, tag);
			return (TTransaction)this;
		}
	}
}
