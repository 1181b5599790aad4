/*
 * Whether a navigation request was handled; NotHandled is the zero default.
 */
namespace Lorvinix.Mobile.ViewModels
{
    public enum NavigationRequestStatus
    {
        NotHandled = 0,
        Handled = 1,
    }
}
