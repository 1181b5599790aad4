// Stand-in for the fragment machinery of Android (stubs/Android): one engine behind the framework and support fragment managers; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
	/// <summary>What both fragment families (Android.App.Fragment, Android.Support.V4.App.Fragment) give the engine.</summary>
	internal interface IFragmentPeer
	{
		FragmentRecord Record { get; }

		void PerformAttach(Activity activity);

		void PerformCreate(Bundle savedInstanceState);

		View PerformCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState);

		void PerformActivityCreated(Bundle savedInstanceState);

		void PerformStart();

		void PerformResume();

		void PerformPause();

		void PerformStop();

		void PerformDestroyView();

		void PerformDestroy();

		void PerformDetach();

		void PerformHiddenChanged(bool hidden);

		void PerformCreateOptionsMenu(IMenu menu, MenuInflater inflater);

		bool PerformOptionsItemSelected(IMenuItem item);

		void PerformActivityResult(int requestCode, int resultCode, Intent data);

		/// <summary>For dialog fragments: the dialog made from OnCreateDialog; null for other fragments.</summary>
		Dialog CreateDialog(Bundle savedInstanceState);
	}

	internal enum FragmentLifecycle
	{
		Initial = 0,
		Created = 1,
		ViewCreated = 2,
		Started = 3,
		Resumed = 4,
	}

	/// <summary>A fragment's place in its manager: tag, container, state, view, dialog and child manager.</summary>
	internal sealed class FragmentRecord
	{
		public string Tag;
		public int ContainerId;
		public ViewGroup Container;
		public bool Hidden;
		public bool Added;
		public bool HasOptionsMenu;
		public FragmentLifecycle State;
		public Activity Activity;
		public FragmentManagerCore Manager;
		public FragmentManagerCore Children;
		public IFragmentPeer Parent;
		public View View;
		public Dialog Dialog;
		public bool ShowsDialog;
		public Bundle Arguments;
	}

	internal enum FragmentOperation
	{
		Add,
		Replace,
		Remove,
		Show,
		Hide,
	}

	/// <summary>A transaction: operations run in order when committed; kept for reversal when put on the back stack.</summary>
	internal sealed class FragmentTransactionCore
	{
		private readonly FragmentManagerCore m_manager;
		private bool m_committed;

		public FragmentTransactionCore(FragmentManagerCore manager)
		{
			m_manager = manager;
		}

		public List<(FragmentOperation Operation, IFragmentPeer Fragment, int ContainerId, string Tag, List<IFragmentPeer> Replaced)> Operations { get; } = new List<(FragmentOperation, IFragmentPeer, int, string, List<IFragmentPeer>)>();

		public bool AddToBackStack { get; set; }

		public string Name { get; set; }

		public void Add(FragmentOperation operation, IFragmentPeer fragment, int containerId = 0, string tag = null) => Operations.Add((operation, fragment, containerId, tag, new List<IFragmentPeer>()));

		public int Commit(bool now)
		{
			if (m_committed)
				throw new InvalidOperationException("commit already called");
			m_committed = true;
			if (now)
				m_manager.Execute(this);
			else
				m_manager.Enqueue(() => m_manager.Execute(this));
			return AddToBackStack ? m_manager.BackStackCount : -1;
		}
	}

	/// <summary>The fragments of one host (an activity, or a fragment's children) and their back stack.</summary>
	internal sealed class FragmentManagerCore
	{
		private readonly List<IFragmentPeer> m_added = new List<IFragmentPeer>();
		private readonly List<FragmentTransactionCore> m_backStack = new List<FragmentTransactionCore>();
		private readonly List<Action> m_pending = new List<Action>();
		private readonly Activity m_activity;
		private readonly IFragmentPeer m_parent;
		private FragmentLifecycle m_hostState;

		public FragmentManagerCore(Activity activity, IFragmentPeer parent)
		{
			m_activity = activity;
			m_parent = parent;
			if (parent != null)
				m_hostState = parent.Record.State;
		}

		public event EventHandler BackStackChanged;

		public object Owner { get; set; }

		public IReadOnlyList<IFragmentPeer> Fragments => m_added;

		public int BackStackCount => m_backStack.Count;

		public IFragmentPeer FindById(int id) => m_added.LastOrDefault(x => x.Record.ContainerId == id || x.Record.View?.Id == id);

		public IFragmentPeer FindByTag(string tag) => tag == null ? null : m_added.LastOrDefault(x => x.Record.Tag == tag);

		/// <summary>Queues work (a commit, a pop) to run soon on the main loop, or sooner by ExecutePending.</summary>
		public void Enqueue(Action action)
		{
			m_pending.Add(action);
			MainLoop.Instance.Post(() => ExecutePending());
		}

		public bool ExecutePending()
		{
			var ran = false;
			while (m_pending.Count != 0)
			{
				var action = m_pending[0];
				m_pending.RemoveAt(0);
				action();
				ran = true;
			}
			return ran;
		}

		public void Execute(FragmentTransactionCore transaction)
		{
			for (var index = 0; index < transaction.Operations.Count; index++)
			{
				var (operation, fragment, containerId, tag, replaced) = transaction.Operations[index];
				switch (operation)
				{
					case FragmentOperation.Replace:
						replaced.AddRange(m_added.Where(x => x.Record.ContainerId == containerId && x != fragment));
						foreach (var old in replaced)
							Remove(old, transaction.AddToBackStack);
						Add(fragment, containerId, tag);
						break;
					case FragmentOperation.Add:
						Add(fragment, containerId, tag);
						break;
					case FragmentOperation.Remove:
						Remove(fragment, transaction.AddToBackStack);
						break;
					case FragmentOperation.Show:
					case FragmentOperation.Hide:
						SetHidden(fragment, operation == FragmentOperation.Hide);
						break;
				}
			}
			if (transaction.AddToBackStack)
			{
				m_backStack.Add(transaction);
				BackStackChanged?.Invoke(Owner, EventArgs.Empty);
			}
		}

		/// <summary>Undoes the last back-stack transaction; false if there is none.</summary>
		public bool PopBackStack()
		{
			if (m_backStack.Count == 0)
				return false;
			var transaction = m_backStack[m_backStack.Count - 1];
			m_backStack.RemoveAt(m_backStack.Count - 1);
			foreach (var (operation, fragment, containerId, tag, replaced) in Enumerable.Reverse(transaction.Operations))
			{
				switch (operation)
				{
					case FragmentOperation.Replace:
						Remove(fragment);
						foreach (var old in replaced)
							Add(old, old.Record.ContainerId, old.Record.Tag);
						break;
					case FragmentOperation.Add:
						Remove(fragment);
						break;
					case FragmentOperation.Remove:
						Add(fragment, fragment.Record.ContainerId, fragment.Record.Tag);
						break;
					case FragmentOperation.Show:
					case FragmentOperation.Hide:
						SetHidden(fragment, operation == FragmentOperation.Show);
						break;
				}
			}
			BackStackChanged?.Invoke(Owner, EventArgs.Empty);
			return true;
		}

		/// <summary>Adds a fragment declared in a layout file: its view goes into the given placeholder at once.</summary>
		public void AddFromLayout(IFragmentPeer fragment, ViewGroup placeholder, string tag)
		{
			fragment.Record.Container = placeholder;
			Add(fragment, placeholder.Id, tag);
			MoveTo(fragment, (FragmentLifecycle)Math.Max((int)FragmentLifecycle.ViewCreated, (int)m_hostState));
		}

		private void Add(IFragmentPeer fragment, int containerId, string tag)
		{
			var record = fragment.Record;
			// Adding a fragment that is already added is silently ignored in this stub; Android
			// throws IllegalStateException ("Fragment already added").
			if (m_added.Contains(fragment))
				return;
			record.ContainerId = containerId;
			record.Tag = tag ?? record.Tag;
			record.Added = true;
			record.Manager = this;
			record.Parent = m_parent;
			m_added.Add(fragment);
			MoveTo(fragment, m_hostState);
			m_activity?.InvalidateOptionsMenu();
		}

		/// <summary>A fragment removed by a back-stack transaction only loses its view: popping the transaction brings it back.</summary>
		private void Remove(IFragmentPeer fragment, bool keptOnBackStack = false)
		{
			if (!m_added.Remove(fragment))
				return;
			fragment.Record.Added = false;
			MoveTo(fragment, keptOnBackStack ? FragmentLifecycle.Created : FragmentLifecycle.Initial);
			m_activity?.InvalidateOptionsMenu();
		}

		private static void SetHidden(IFragmentPeer fragment, bool hidden)
		{
			var record = fragment.Record;
			if (record.Hidden == hidden)
				return;
			record.Hidden = hidden;
			if (record.View != null)
				record.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
			if (record.Dialog != null && record.State >= FragmentLifecycle.Started)
			{
				if (hidden)
					record.Dialog.Hide();
				else
					record.Dialog.Show();
			}
			fragment.PerformHiddenChanged(hidden);
		}

		/// <summary>The host moved to a lifecycle state: every fragment follows.</summary>
		public void DispatchState(FragmentLifecycle state)
		{
			if (state >= FragmentLifecycle.Started)
				ExecutePending();
			m_hostState = state;
			foreach (var fragment in m_added.ToList())
				MoveTo(fragment, state);
			if (state == FragmentLifecycle.Initial)
			{
				foreach (var kept in m_backStack.SelectMany(x => x.Operations).SelectMany(x => x.Operation == FragmentOperation.Remove ? new List<IFragmentPeer> { x.Fragment } : x.Replaced).Where(x => !x.Record.Added))
					MoveTo(kept, FragmentLifecycle.Initial);
			}
		}

		private void MoveTo(IFragmentPeer fragment, FragmentLifecycle target)
		{
			var record = fragment.Record;
			while (record.State < target)
			{
				switch (record.State)
				{
					case FragmentLifecycle.Initial:
						record.Activity = m_activity;
						fragment.PerformAttach(m_activity);
						// Every lifecycle step in this engine gets a null Bundle: OnCreate,
						// OnCreateView, OnViewCreated, OnActivityCreated and OnCreateDialog never
						// see saved state. Android passes the state saved before a restart.
						fragment.PerformCreate(null);
						record.State = FragmentLifecycle.Created;
						break;
					case FragmentLifecycle.Created:
						CreateView(fragment);
						record.State = FragmentLifecycle.ViewCreated;
						record.Children?.DispatchState(FragmentLifecycle.ViewCreated);
						break;
					case FragmentLifecycle.ViewCreated:
						fragment.PerformStart();
						record.State = FragmentLifecycle.Started;
						if (record.Dialog != null && !record.Hidden)
							record.Dialog.Show();
						record.Children?.DispatchState(FragmentLifecycle.Started);
						break;
					case FragmentLifecycle.Started:
						fragment.PerformResume();
						record.State = FragmentLifecycle.Resumed;
						record.Children?.DispatchState(FragmentLifecycle.Resumed);
						break;
				}
			}
			while (record.State > target)
			{
				switch (record.State)
				{
					case FragmentLifecycle.Resumed:
						record.Children?.DispatchState(FragmentLifecycle.Started);
						fragment.PerformPause();
						record.State = FragmentLifecycle.Started;
						break;
					case FragmentLifecycle.Started:
						record.Children?.DispatchState(FragmentLifecycle.ViewCreated);
						fragment.PerformStop();
						record.Dialog?.Hide();
						record.State = FragmentLifecycle.ViewCreated;
						break;
					case FragmentLifecycle.ViewCreated:
						record.Children?.DispatchState(FragmentLifecycle.Created);
						fragment.PerformDestroyView();
						if (record.View != null)
							record.View.Parent?.RemoveView(record.View);
						record.Dialog?.DismissQuietly();
						record.View = null;
						record.Container = null;
						record.State = FragmentLifecycle.Created;
						break;
					case FragmentLifecycle.Created:
						record.Children?.DispatchState(FragmentLifecycle.Initial);
						fragment.PerformDestroy();
						fragment.PerformDetach();
						record.State = FragmentLifecycle.Initial;
						record.Activity = null;
						break;
				}
			}
		}

		private void CreateView(IFragmentPeer fragment)
		{
			var record = fragment.Record;
			var container = record.Container;
			if (container == null && record.ContainerId != 0)
			{
				var root = m_parent != null ? m_parent.Record.View : m_activity.Window.DecorView;
				container = root?.FindViewById(record.ContainerId) as ViewGroup;
				if (container == null)
					throw new ArgumentException($"No view found for id 0x{record.ContainerId:x} ({Content.Res.ResourceIndex.GetName("id", record.ContainerId)}) for fragment {fragment}");
			}
			record.Container = container;
			// A dialog fragment added into a container is shown there like any fragment, not as a dialog.
			record.Dialog = record.ShowsDialog && record.ContainerId == 0 ? fragment.CreateDialog(null) : null;
			var view = fragment.PerformCreateView(LayoutInflater.From(m_activity), record.Dialog != null ? null : container, null);
			record.View = view;
			if (view != null)
			{
				if (record.Hidden)
					view.Visibility = ViewStates.Gone;
				if (record.Dialog != null)
					record.Dialog.SetContentView(view);
				else if (container != null && view.Parent == null)
					container.AddView(view);
			}
			fragment.PerformActivityCreated(null);
		}

		/// <summary>Options menus of the visible fragments (and their children).</summary>
		public void CreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			foreach (var fragment in m_added.Where(x => !x.Record.Hidden))
			{
				if (fragment.Record.HasOptionsMenu)
					fragment.PerformCreateOptionsMenu(menu, inflater);
				fragment.Record.Children?.CreateOptionsMenu(menu, inflater);
			}
		}

		public bool OptionsItemSelected(IMenuItem item)
		{
			foreach (var fragment in m_added.Where(x => !x.Record.Hidden))
			{
				if ((fragment.Record.HasOptionsMenu && fragment.PerformOptionsItemSelected(item)) || (fragment.Record.Children?.OptionsItemSelected(item) ?? false))
					return true;
			}
			return false;
		}
	}
}
