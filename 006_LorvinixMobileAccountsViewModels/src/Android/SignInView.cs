namespace Lorvinix.Mobile.Accounts.ViewModels.Android
{
    using global::Android.Views;
    using Lorvinix.Mobile.Android;
    using Lorvinix.Mobile.ViewModels.Android;
    using global::Android.Widget;
    using global::Android.Text;

    /// <summary>
    /// The Android sign in view.
    /// </summary>
    [global::Android.Runtime.Register("lorvinix/mobile/accounts/viewmodels/android/SignInView")]
    [OurMvxOwnedViewModelFragment]
    public class SignInView : AuthenticationDialogViewBase
    {
        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        /// <value>
        /// The view model.
        /// </value>
        public new SignInViewModel ViewModel
        {
            get => (SignInViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        protected override string Title { get => OurResources.SignInTitle; }

        /// <summary>
        /// Gets the positive button caption.
        /// </summary>
        protected override string PositiveButtonCaption { get => OurResources.SignInTitle; }

        /// <summary>
        /// Called when [initialize dialog view].
        /// </summary>
        /// <param name="view">The view.</param>
        protected override void OnInitializeDialogView(View view)
        {
            // The span covers the whole text, so a tap anywhere on it starts password recovery.
            var forgotPassword = new SpannableString(OurResources.ForgotPassword);
            var forgotPasswordSpan = new NoUnderlineClickableSpan(ViewModel.HandleLostPassword);

            forgotPassword.SetSpan(forgotPasswordSpan, 0, forgotPassword.Length(), SpanTypes.ExclusiveExclusive);

            var forgotPasswordView = (TextView)view.FindViewById(Resource.Id.sign_in_forgot_password);

            // The recovery link is hidden in the shared layout and is only made visible for
            // sign-in.
            forgotPasswordView.Visibility = ViewStates.Visible;

            forgotPasswordView.TextFormatted = forgotPassword;

            // Without link movement the span would not receive taps.
            forgotPasswordView.MovementMethod = global::Android.Text.Method.LinkMovementMethod.Instance;
        }
    }
}
