/*
 * Separates navigations started by clicking a link from all others; LinkClicked is the default.
 */
namespace Lorvinix.Mobile.ViewModels
{
    public enum NavigationRequestType
    {
        LinkClicked = 0,
        Other = 1,
    }
}
