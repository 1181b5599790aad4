// Stand-in for the framework fragments of Android.App (stubs/Android): Fragment, DialogFragment, FragmentManager and FragmentTransaction over the shared fragment bases; not the real library.
using System;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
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

		public Activity Activity => Record.Activity;

		public virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
		}

		internal override FragmentManager NewManager(FragmentManagerCore core) => new FragmentManager(core);

		internal override void PerformActivityResult(int requestCode, int resultCode, Intent data) => OnActivityResult(requestCode, (Result)resultCode, data);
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
		/// Changing Cancelable after the dialog exists does not reach that dialog in this stub;
		/// Android's SetCancelable also calls SetCancelable on the current dialog.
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

	/// <summary>Finds a fragment class by the name Instantiate is given.</summary>
	internal static class FragmentTypes
	{
		public static Type Find(string name)
		{
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(x => !x.IsDynamic))
			{
				var type = assembly.GetType(name, false);
				if (type != null)
					return type;
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException ex)
				{
					types = ex.Types.Where(x => x != null).ToArray();
				}
				type = types.FirstOrDefault(x => (x.Namespace ?? "").ToLowerInvariant() + "." + x.Name == name);
				if (type != null)
					return type;
			}
			// An unknown name gives ArgumentException in this stub, where Android throws
			// Fragment.InstantiationException.
			throw new ArgumentException("Unable to instantiate fragment " + name + ": make sure class name exists");
		}
	}
}
