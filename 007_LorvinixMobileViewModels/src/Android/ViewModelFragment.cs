namespace Lorvinix.Mobile.ViewModels.Android
{
    using global::MvvmCross.ViewModels;

    /// <summary>
    /// Base class for Fragments which need strongly typed ViewModels
    /// </summary>
    public abstract class ViewModelFragment<TViewModel> : FragmentBase
        where TViewModel : MvxViewModel
    {
        /// <summary>
        /// Gets or sets ViewModel
        /// </summary>
        public new TViewModel ViewModel
        {
            // The cast throws if the base view model is set to some other type.
            get { return (TViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }
    }
}
