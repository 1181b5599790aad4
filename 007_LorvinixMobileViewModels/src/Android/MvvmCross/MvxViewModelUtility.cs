/*
 * Packs a view-model request into a new Android bundle as a serialized string, under the key that
 * FragmentUtility's adapter reads back from fragment arguments.
 */
namespace Lorvinix.Mobile.ViewModels.Android.MvvmCross
{
    using global::Android.OS;
    using global::MvvmCross;
    using global::MvvmCross.ViewModels;

    public static class MvxViewModelUtility
    {
        public static Bundle SerializeFragmentRequest(MvxViewModelRequest request)
        {
            var reallyBundle = new Bundle();
            // Resolve requires a registered navigation serializer.
            var serializedRequest = Mvx.IoCProvider.Resolve<IMvxNavigationSerializer>().Serializer.SerializeObject(request);
            reallyBundle.PutString("__mvxViewModelRequest", serializedRequest);
            return reallyBundle;
        }
    }
}
