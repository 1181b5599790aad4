/*
 * Base fragment whose constructor runs FragmentUtility.AddEventListeners, so every subclass gets
 * the MvvmCross create and save-state handling.
 */
namespace Lorvinix.Mobile.ViewModels.Android
{
    using global::MvvmCross.Platforms.Android.Views.Fragments;
    using global::MvvmCross.Platforms.Android.Views;

    public abstract class FragmentBase : MvxFragment, IMvxEventSourceFragment
    {
        public FragmentBase()
        {
            FragmentUtility.AddEventListeners(this);
        }
    }
}
