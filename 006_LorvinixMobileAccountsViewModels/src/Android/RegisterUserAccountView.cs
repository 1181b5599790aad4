/*
 * Adapts the shared authentication dialog for registration: it reveals the name field, binds it to
 * the view model's Name, and fills the terms text with two clickable pieces that call the view
 * model's terms and privacy methods. The base class calls OnInitializeDialogView after inflating
 * the bound layout and before applying its own email and password bindings. Title and positive
 * button use the same caption.
 */
namespace Lorvinix.Mobile.Accounts.ViewModels.Android
{
    using global::Android.Text;
    using global::Android.Views;
    using global::Android.Widget;
    using Lorvinix.Mobile.Android;
    using Lorvinix.Mobile.ViewModels.Android;
    using LinkMovementMethod = global::Android.Text.Method.LinkMovementMethod;

    /// <summary>
    /// Implements a dialog which allows for registering the user's account.
    /// </summary>
    [global::Android.Runtime.Register("lorvinix/mobile/accounts/viewmodels/android/RegisterUserAccountView")]
    [OurMvxOwnedViewModelFragment]
    public class RegisterUserAccountView : AuthenticationDialogViewBase
    {
        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        /// <value>
        /// The view model.
        /// </value>
        public new RegisterUserAccountViewModel ViewModel
        {
            // The explicit cast throws if the base view model is not a
            // RegisterUserAccountViewModel.
            get => (RegisterUserAccountViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        protected override string Title { get => OurResources.RegisterTitle; }

        /// <summary>
        /// Gets the positive button caption.
        /// </summary>
        protected override string PositiveButtonCaption { get => OurResources.RegisterTitle; }

        /// <summary>
        /// Called when [initialize dialog view].
        /// </summary>
        /// <param name="view">The view.</param>
        protected override void OnInitializeDialogView(View view)
        {
            // The name is visible.
            var nameEditor = view.FindViewById<EditText>(Resource.Id.sign_in_name);

            nameEditor.Hint = OurResources.NameHint;
            nameEditor.Visibility = ViewStates.Visible;

            // This binding set is typed to the registration view model so Name can be bound, and
            // it is applied apart from the base class's set.
            var bindings = new MvvmCross.Binding.BindingContext.MvxFluentBindingDescriptionSet<RegisterUserAccountView, RegisterUserAccountViewModel>(this);

            bindings.Bind(nameEditor)
                .For(x => x.Text)
                .To(vm => vm.Name);

            bindings.Apply();

            var termsPart1 = new SpannableString(OurResources.TermsConditions);
            var termsSpan1 = new NoUnderlineClickableSpan(ViewModel.ShowTermsAndConditions);

            // The span covers the whole string, from 0 to its length, and is exclusive at both
            // ends, so text added at its edges is not clickable.
            termsPart1.SetSpan(termsSpan1, 0, termsPart1.Length(), SpanTypes.ExclusiveExclusive);

            var termsPart2 = new SpannableString(OurResources.TermsPrivacy);
            var termsSpan2 = new NoUnderlineClickableSpan(ViewModel.ShowPrivacyPolicy);

            termsPart2.SetSpan(termsSpan2, 0, termsPart2.Length(), SpanTypes.ExclusiveExclusive);

            var termsText = StringUtility.FormatSpans(OurResources.TermsAndConditionsFormat, termsPart1, termsPart2);

            var termsView = view.FindViewById<TextView>(Resource.Id.sign_in_terms);
            termsView.Visibility = ViewStates.Visible;
            termsView.TextFormatted = termsText;
            // Without LinkMovementMethod, taps on the clickable spans would not reach them.
            termsView.MovementMethod = LinkMovementMethod.Instance;
        }
    }
}
