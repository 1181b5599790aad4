namespace Lorvinix.Mobile.Accounts.ViewModels.Android
{
    using global::Android.App;
    using global::Android.Content;
    using global::Android.OS;
    using global::Android.Views;
    using global::Android.Widget;
    using Libronix.Utility;
    using Libronix.Utility.IfNotNull;
    using Lorvinix.Mobile.Accounts;
    using Lorvinix.Mobile.Android;
    using MvvmCross;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Plugin.Messenger;
    using MvvmCross.Platforms.Android.Binding.BindingContext;
    using MvvmCross.Platforms.Android.Views.Fragments;
    using MvvmCross.WeakSubscription;
    using System.ComponentModel;
    using Lorvinix.Mobile.ViewModels.Util;

    /// <summary>
    /// Implements an authentication dialog view.
    /// </summary>
    public abstract class AuthenticationDialogViewBase : MvxDialogFragment
    {
        /// <summary>
        /// The working dialog.
        /// </summary>
        private Dialog m_workingDialog;

        /// <summary>
        /// The disposables.
        /// </summary>
        private Disposables m_disposables;

        /// <summary>
        /// Gets the title.
        /// </summary>
        protected abstract string Title { get; }

        /// <summary>
        /// Gets the positive button caption.
        /// </summary>
        protected abstract string PositiveButtonCaption { get; }

        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        /// <value>
        /// The view model.
        /// </value>
        public new AuthenticationViewModelBase ViewModel
        {
            get => (AuthenticationViewModelBase)base.ViewModel;
            set => base.ViewModel = value;
        }

        /// <summary>
        /// Called to create a custom dialog for this fragment.
        /// </summary>
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // The binding context must exist before the binding inflate, or the layout's bindings
            // have nothing to attach to.
            this.EnsureBindingContextIsSet();
            var view = this.BindingInflate(Resource.Layout.AuthenticationDialogView, null);

            // The subclass sets up its extra widgets here, before the shared fields are bound, so
            // both see the same inflated view.
            OnInitializeDialogView(view);

            var passwordEditor = view.FindViewById<EditText>(Resource.Id.sign_in_password);

            // Make the keyboard pressy do the sign in thing for us.
            passwordEditor.EditorAction += (sender, args) => EditorActionUtility.HandleEnterKey(args.ActionId, args.Event, () => ViewModel.AuthenticateCommand.TryExecute(null));

            var description = view.FindViewById<TextView>(Resource.Id.sign_in_description);

            description.Text = OurResources.SignInDescription;

            var editor = view.FindViewById<TextView>(Resource.Id.sign_in_email);

            editor.Hint = OurResources.UserNameHint;

            editor = view.FindViewById<EditText>(Resource.Id.sign_in_password);

            editor.Hint = OurResources.PasswordHint;

            // These bindings target the base view model type, so they apply to both sign-in and
            // registration.
            var bindings = new MvxFluentBindingDescriptionSet<AuthenticationDialogViewBase, AuthenticationViewModelBase>(this);

            bindings.Bind(view.FindViewById<EditText>(Resource.Id.sign_in_email))
                .To(vm => vm.EmailAddress);

            bindings.Bind(view.FindViewById<EditText>(Resource.Id.sign_in_password))
                .To(vm => vm.Password);

            bindings.Apply();

            var subscriptions = new Disposables();

            // Weak subscriptions keep the view model from holding this fragment alive; each one is
            // collected here so a single dispose removes them all.
            subscriptions.Add(ViewModel.WeakSubscribe(() => ViewModel.IsAuthenticating, OnIsAuthenticatingChanged));
            subscriptions.Add(ViewModel.CancelCommand.WeakSubscribe(OnCancelEnabledChanged));
            subscriptions.Add(ViewModel.AuthenticateCommand.WeakSubscribe(OnAuthenticationEnabledChanged));
            subscriptions.Add(EventUtility.WeakSubscribe<AuthenticationViewModelBase, string>(ViewModel, AuthenticationViewModelBase.ErrorOccurredEvent, OnErrorOccurred));
            subscriptions.Add(
                Mvx.IoCProvider.Resolve<IMvxMessenger>().SubscribeOnMainThread<AuthenticationViewModelBase.ShowingNextViewModelMessage>(
                    x =>
                    {
                        // Moving on to the next view model closes this dialog; state loss is
                        // allowed because this can arrive after the activity has saved its state.
                        this.DismissAllowingStateLoss();
                        subscriptions.Dispose();
                    }));

            // Kept in a field so that the destroy step disposes the subscriptions even if neither
            // the cancel button nor the next view message did.
            m_disposables = subscriptions;

            AlertDialog.Builder builder = new AlertDialog.Builder(Activity);

            builder.SetTitle(Title);

            builder.SetNegativeButton(OurResources.GenericCancelCaption, new ActionDialogClickListener((d, w) => subscriptions.Dispose()));
            // A null listener is passed so the platform's own click handler does not dismiss the
            // dialog. The real click handler is attached once the dialog is shown.
            builder.SetPositiveButton(PositiveButtonCaption, (IDialogInterfaceOnClickListener)null);
            builder.SetView(view);

            var dialog = builder.Create();

            // Enable authentication as soon as the user can
            // type enough information for us to authenticate.
            dialog.ShowEvent += (sender, args) =>
                {
                    var cancelButton = dialog.GetButton((int)DialogButtonType.Negative);

                    var canCancel = ViewModel.CancelCommand.CanExecute(null);

                    cancelButton.Enabled = canCancel;
                    // If cancel is not allowed, back and outside taps are blocked too, so cancel
                    // stays in step with the button.
                    dialog.SetCancelable(canCancel);
                    dialog.SetCanceledOnTouchOutside(canCancel);

                    var authenticateButton = dialog.GetButton((int)DialogButtonType.Positive);

                    authenticateButton.Enabled = ViewModel.AuthenticateCommand.CanExecute(null);

                    authenticateButton.Click += (o, eventArgs) =>
                        {
                            // The keyboard is hidden only when the command actually ran, so a
                            // rejected tap leaves it open for editing.
                            if (ViewModel.AuthenticateCommand.TryExecute(null))
                            {
                                WindowUtility.HideSoftKeyboard(Activity, Activity.Window);
                            }
                        };
                };

            return dialog;
        }

        /// <summary>
        /// Called when [initialize dialog view].
        /// </summary>
        /// <param name="view">The view.</param>
        protected abstract void OnInitializeDialogView(View view);

        /// <summary>
        /// Android life cycle - called when the dialog is being destroyed.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            // Dispose goes through a reference, so the field is also handed back to that call.
            DisposableUtility.Dispose(ref m_disposables);
        }

        /// <summary>
        /// Called when the view model's error occurred event is fired.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MvvmCross.Base.MvxValueEventArgs{String}" /> instance containing the event data.</param>
        private void OnErrorOccurred(object sender, MvvmCross.Base.MvxValueEventArgs<string> e)
        {
            // The retry button does nothing but close the message, which leaves the sign-in dialog
            // open to try again.
            new AlertDialog.Builder(Activity).SetMessage(e.Value)
                .SetNeutralButton(OurResources.GenericRetryCaption, (d, o) => { })
                .Show();
        }

        /// <summary>
        /// Called when the view model's "can cancel" flag changes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void OnCancelEnabledChanged(object sender, System.EventArgs e)
        {
            // A change can arrive before the dialog is shown or after it is gone, when the buttons
            // are not available; in that case it is ignored.
            if (Dialog.IfNotNull(x => x.IsShowing))
            {
                AlertDialog dialog = (AlertDialog)Dialog;

                var canCancel = ViewModel.CancelCommand.CanExecute(null);

                // Constants taken from DialogInterface - they map to Xamarin framework
                // properly, so they're still usable.
                var button = dialog.GetButton((int)DialogButtonType.Negative);

                button.Enabled = canCancel;
                dialog.SetCancelable(canCancel);
                dialog.SetCanceledOnTouchOutside(canCancel);
            }
        }

        /// <summary>
        /// Called when the view model's authenticate command can execute state changes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void OnAuthenticationEnabledChanged(object sender, System.EventArgs e)
        {
            // This uses the same shown-dialog check as the cancel handler, for the same reason.
            if (Dialog.IfNotNull(x => x.IsShowing))
            {
                AlertDialog dialog = (AlertDialog)Dialog;

                // Constants taken from DialogInterface - they map to Xamarin framework
                // properly, so they're still usable.
                var button = dialog.GetButton((int)DialogButtonType.Positive);

                button.Enabled = ViewModel.AuthenticateCommand.CanExecute(null);
            }
        }

        /// <summary>
        /// Called when the view model's "is authenticating" flag changes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void OnIsAuthenticatingChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each time this turns true, a new working dialog is created and kept, and the next
            // false dismisses the last one stored.
            if (ViewModel.IsAuthenticating)
            {
                var workingDialog = DialogUtility.CreateWorkingDialog(Activity, false);

                workingDialog.SetMessage(ViewModel.AuthenticatingMessage);
                workingDialog.Show();

                m_workingDialog = workingDialog;
            }
            else
            {
                // A false with no stored working dialog (no true before it) has nothing to dismiss.
                m_workingDialog?.Dismiss();
                m_workingDialog = null;
            }
        }
    }
}
