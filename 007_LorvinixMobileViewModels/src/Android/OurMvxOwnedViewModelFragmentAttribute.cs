/*
 * Marker attribute that opts a fragment type into the create and save-state handling of
 * FragmentUtility's adapter.
 */
namespace Lorvinix.Mobile.ViewModels.Android
{
    using System;

    public class OurMvxOwnedViewModelFragmentAttribute : Attribute
    {
    }

    public static class OurMvxOwnedViewModelFragmentAttributeExtensionMethods
    {
        public static bool HasOurMvxOwnedViewModelFragmentAttribute(this Type candidateType)
        {
            // Inherited attributes count, so subclasses of a marked fragment are handled too.
            var attributes = candidateType.GetCustomAttributes(typeof(OurMvxOwnedViewModelFragmentAttribute), true);
            return attributes.Length > 0;
        }
    }
}
