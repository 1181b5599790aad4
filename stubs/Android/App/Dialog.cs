// Stand-in for Android.App.Dialog, AlertDialog and ProgressDialog (stubs/Android): a shown dialog is part of the screen and its buttons can be clicked by the host; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	/// <summary>
	/// A shown dialog is added to the device host's screen and receives keys through DispatchKey.
	/// Theme resource IDs given to the constructors of this stub are ignored.
	/// </summary>
	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		private readonly DeviceWindow m_window;
		private bool m_created;
		private bool m_dismissed;

		public Dialog(Context context)
		{
			Context = context;
			m_window = new DeviceWindow(context);
		}

		/// <summary>
		/// The theme argument is dropped here, whereas Android styles the dialog with it.
		/// </summary>
		public Dialog(Context context, int themeResId)
			: this(context)
		{
		}

		public Context Context { get; }

		public virtual Window Window => m_window;

		internal ViewGroup Content => m_window.Content;

		internal string Title { get; private set; }

		internal bool Cancelable { get; private set; } = true;

		/// <summary>Set by a DialogFragment: told when the person cancels or dismisses the dialog.</summary>
		internal Action OwnerCanceled { get; set; }

		internal Action OwnerDismissed { get; set; }

		public virtual bool IsShowing { get; private set; }

		public event EventHandler ShowEvent;

		public event EventHandler DismissEvent;

		public event EventHandler CancelEvent;

		public event EventHandler<DialogKeyEventArgs> KeyPress;

		public virtual void SetContentView(View view)
		{
			Content.RemoveAllViews();
			Content.AddView(view);
		}

		public virtual void SetContentView(int layoutResID)
		{
			Content.RemoveAllViews();
			LayoutInflater.From(Context).Inflate(layoutResID, Content, true);
		}

		public virtual View FindViewById(int id) => m_window.DecorView.FindViewById(id);

		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

		public virtual void SetTitle(string title) => Title = title;

		public virtual void SetCancelable(bool flag) => Cancelable = flag;

		/// <summary>
		/// This does nothing, since the stub has no touches outside a dialog. Android cancels the
		/// dialog on such a touch when the argument is true.
		/// </summary>
		public virtual void SetCanceledOnTouchOutside(bool cancel)
		{
		}

		/// <summary>Called once, before the dialog is first shown.</summary>
		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		public virtual void Show()
		{
			if (IsShowing)
				return;
			if (!m_created)
			{
				m_created = true;
				OnCreate(null);
			}
			m_dismissed = false;
			IsShowing = true;
			DeviceHost.AddDialog(this);
			MainLoop.Instance.Post(() =>
			{
				if (IsShowing)
					ShowEvent?.Invoke(this, EventArgs.Empty);
			});
		}

		public virtual void Hide()
		{
			IsShowing = false;
			DeviceHost.RemoveDialog(this);
		}

		public virtual void Dismiss()
		{
			if (!DismissQuietly())
				return;
			OwnerDismissed?.Invoke();
		}

		/// <summary>Dismisses without telling the owning fragment; false if it was already dismissed.</summary>
		internal bool DismissQuietly()
		{
			if (m_dismissed)
				return false;
			m_dismissed = true;
			Hide();
			DismissEvent?.Invoke(this, EventArgs.Empty);
			return true;
		}

		public virtual void Cancel()
		{
			CancelEvent?.Invoke(this, EventArgs.Empty);
			OwnerCanceled?.Invoke();
			Dismiss();
		}

		/// <summary>A key while this dialog is in front: its KeyPress handlers first, then Back cancels it (if cancelable).</summary>
		internal void DispatchKey(KeyEvent down, KeyEvent up)
		{
			var handled = false;
			foreach (var e in new[] { down, up })
			{
				if (KeyPress == null)
					break;
				var args = new DialogKeyEventArgs(true, e.KeyCode, e);
				KeyPress(this, args);
				handled |= args.Handled;
			}
			if (!handled && down.KeyCode == Keycode.Back && Cancelable)
				Cancel();
		}

		/// <summary>The lines the screen print shows above the dialog's views.</summary>
		internal virtual IEnumerable<string> DescribeHeader()
		{
			if (!string.IsNullOrEmpty(Title))
				yield return "title \"" + Title + "\"";
		}
	}

	/// <summary>A dialog with title, message, items, a custom view and up to three buttons (android:id/button1-3).</summary>
	public class AlertDialog : Dialog
	{
		private readonly TextView m_message;
		private readonly LinearLayout m_custom;
		private readonly LinearLayout m_items;
		private readonly LinearLayout m_buttons;

		protected AlertDialog(Context context)
			: base(context)
		{
			var root = new LinearLayout(context) { Orientation = Orientation.Vertical };
			m_message = new TextView(context) { Id = Android.Resource.Id.Message, Visibility = ViewStates.Gone };
			m_custom = new LinearLayout(context) { Id = Android.Resource.Id.Custom, Visibility = ViewStates.Gone };
			m_items = new LinearLayout(context) { Id = Android.Resource.Id.List, Orientation = Orientation.Vertical, Visibility = ViewStates.Gone };
			m_buttons = new LinearLayout(context) { Orientation = Orientation.Horizontal };
			root.AddView(m_message);
			root.AddView(m_custom);
			root.AddView(m_items);
			root.AddView(m_buttons);
			base.SetContentView(root);
		}

		public virtual void SetMessage(string message)
		{
			m_message.Text = message;
			m_message.Visibility = string.IsNullOrEmpty(message) ? ViewStates.Gone : ViewStates.Visible;
		}

		public virtual void SetView(View view)
		{
			m_custom.RemoveAllViews();
			if (view != null)
				m_custom.AddView(view);
			m_custom.Visibility = view == null ? ViewStates.Gone : ViewStates.Visible;
		}

		public override void SetContentView(View view) => SetView(view);

		public virtual Button GetButton(int whichButton) => (Button)m_buttons.FindViewById(ButtonId(whichButton));

		private static int ButtonId(int which) => which == (int)DialogButtonType.Positive ? Android.Resource.Id.Button1 : which == (int)DialogButtonType.Negative ? Android.Resource.Id.Button2 : Android.Resource.Id.Button3;

		/// <summary>A button that calls the listener, then dismisses the dialog (unless its click handler was replaced).</summary>
		internal void SetButton(int which, string text, Action<IDialogInterface, int> onClick)
		{
			var button = new Button(Context) { Id = ButtonId(which), Text = text };
			button.SetOnClickListener(new DialogClick(() =>
			{
				onClick?.Invoke(this, which);
				Dismiss();
			}));
			var order = new[] { Android.Resource.Id.Button3, Android.Resource.Id.Button2, Android.Resource.Id.Button1 };
			var index = m_buttons.Children.Count(x => Array.IndexOf(order, x.Id) < Array.IndexOf(order, button.Id));
			m_buttons.AddView(button, index);
		}

		internal void SetItems(string[] items, Action<IDialogInterface, int> onClick)
		{
			m_items.RemoveAllViews();
			m_items.Visibility = items.Length == 0 ? ViewStates.Gone : ViewStates.Visible;
			for (var index = 0; index < items.Length; index++)
			{
				var which = index;
				var item = new TextView(Context) { Id = Android.Resource.Id.Text1, Text = items[index], Clickable = true };
				item.SetOnClickListener(new DialogClick(() =>
				{
					onClick?.Invoke(this, which);
					Dismiss();
				}));
				m_items.AddView(item);
			}
		}

		private sealed class DialogClick : Java.Lang.Object, View.IOnClickListener
		{
			private readonly Action m_action;

			public DialogClick(Action action)
			{
				m_action = action;
			}

			public void OnClick(View v) => m_action();
		}

		public class Builder : Java.Lang.Object
		{
			private readonly Context m_context;
			private readonly List<Action<AlertDialog>> m_steps = new List<Action<AlertDialog>>();

			public Builder(Context context)
			{
				m_context = context;
			}

			/// <summary>
			/// The theme is ignored here, unlike Android, which styles the built dialog with it.
			/// </summary>
			public Builder(Context context, int themeResId)
				: this(context)
			{
			}

			private Builder Step(Action<AlertDialog> step)
			{
				m_steps.Add(step);
				return this;
			}

			private static Action<IDialogInterface, int> Call(EventHandler<DialogClickEventArgs> handler) => handler == null ? (Action<IDialogInterface, int>)null : (d, which) => handler(d, new DialogClickEventArgs(which));

			private static Action<IDialogInterface, int> Call(IDialogInterfaceOnClickListener listener) => listener == null ? (Action<IDialogInterface, int>)null : listener.OnClick;

			public virtual Builder SetTitle(string title) => Step(x => x.SetTitle(title));

			public virtual Builder SetTitle(int titleId) => SetTitle(m_context.GetString(titleId));

			public virtual Builder SetMessage(string message) => Step(x => x.SetMessage(message));

			public virtual Builder SetMessage(int messageId) => SetMessage(m_context.GetString(messageId));

			public virtual Builder SetView(View view) => Step(x => x.SetView(view));

			public virtual Builder SetCancelable(bool cancelable) => Step(x => x.SetCancelable(cancelable));

			public virtual Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) => Step(x => x.SetButton((int)DialogButtonType.Positive, text, Call(listener)));

			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Step(x => x.SetButton((int)DialogButtonType.Positive, text, Call(handler)));

			public virtual Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) => Step(x => x.SetButton((int)DialogButtonType.Negative, text, Call(listener)));

			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Step(x => x.SetButton((int)DialogButtonType.Negative, text, Call(handler)));

			public virtual Builder SetNeutralButton(string text, IDialogInterfaceOnClickListener listener) => Step(x => x.SetButton((int)DialogButtonType.Neutral, text, Call(listener)));

			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Step(x => x.SetButton((int)DialogButtonType.Neutral, text, Call(handler)));

			public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) => Step(x => x.SetItems(items, Call(handler)));

			public virtual Builder SetItems(string[] items, IDialogInterfaceOnClickListener listener) => Step(x => x.SetItems(items, Call(listener)));

			public virtual AlertDialog Create()
			{
				var dialog = new AlertDialog(m_context);
				foreach (var step in m_steps)
					step(dialog);
				return dialog;
			}

			public virtual AlertDialog Show()
			{
				var dialog = Create();
				dialog.Show();
				return dialog;
			}
		}
	}

	public class ProgressDialog : AlertDialog
	{
		public ProgressDialog(Context context)
			: base(context)
		{
		}

		/// <summary>
		/// This value is only stored, and this dialog shows no progress indicator. Android's
		/// ProgressDialog uses it to show progress without a set amount.
		/// </summary>
		public virtual bool Indeterminate { get; set; }

		public override void SetMessage(string message) => base.SetMessage(message);

		internal override IEnumerable<string> DescribeHeader() => base.DescribeHeader().Concat(new[] { "working" });
	}
}
