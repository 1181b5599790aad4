// Stand-in for the support fragments of Android.Support.V4.App (stubs/Android): Fragment, DialogFragment, FragmentManager and FragmentTransaction over the shared fragment bases; not the real library.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.App;

namespace Android.Support.V4.App
{
	public class Fragment : SharedFragment<Fragment, FragmentManager>
	{
		public Fragment()
		{
		}

		protected Fragment(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public FragmentActivity Activity => Record.Activity as FragmentActivity;

		public virtual void OnActivityResult(int requestCode, int resultCode, Intent data)
		{
		}

		internal override FragmentManager NewManager(FragmentManagerCore core) => new FragmentManager(core);

		internal override void PerformActivityResult(int requestCode, int resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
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

		/// <summary>
		/// Only a stored value, read when the dialog is created; unlike the support library's
		/// setter, changing it does not reach a dialog already shown.
		/// </summary>
		public virtual bool Cancelable { get; set; } = true;

		public virtual bool ShowsDialog
		{
			get => Record.ShowsDialog;
			set => Record.ShowsDialog = value;
		}

		public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

		public virtual void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();

		public virtual int Show(FragmentTransaction transaction, string tag) => transaction.Add(this, tag).Commit();

		public virtual void Dismiss() => DialogFragments.Dismiss(this);

		/// <summary>
		/// Same as Dismiss here; in the support library it commits allowing state loss instead of
		/// throwing once the state is saved.
		/// </summary>
		public virtual void DismissAllowingStateLoss() => DialogFragments.Dismiss(this);

		public virtual void OnCancel(IDialogInterface dialog)
		{
		}

		public virtual void OnDismiss(IDialogInterface dialog)
		{
		}

		internal override Dialog CreateDialog(Bundle savedInstanceState) => DialogFragments.Attach(this, OnCreateDialog(savedInstanceState), Cancelable, OnCancel, OnDismiss);
	}

	public class FragmentManager : SharedFragmentManager<Fragment, FragmentTransaction>
	{
		internal FragmentManager(FragmentManagerCore core)
			: base(core)
		{
		}

		internal override FragmentTransaction NewTransaction(FragmentTransactionCore core) => new FragmentTransaction(core);
	}

	public class FragmentTransaction : SharedFragmentTransaction<Fragment, FragmentTransaction>
	{
		internal FragmentTransaction(FragmentTransactionCore core)
			: base(core)
		{
		}
	}
}
