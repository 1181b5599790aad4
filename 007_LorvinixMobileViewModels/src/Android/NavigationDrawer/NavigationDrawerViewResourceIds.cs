/*
 * Holds the Android resource ids a navigation drawer view needs: the drawer, its layout and list,
 * a shadow drawable, and the open and close content description strings.
 */
namespace Lorvinix.Mobile.ViewModels.Android.NavigationDrawer
{
    public sealed class NavigationDrawerViewResourceIds
    {
        public int DrawerId { get; set; }
        public int DrawerLayoutId { get; set; }
        public int ListId { get; set; }
        public int DrawerShadowDrawable { get; set; }
        public int OpenDrawerContentDescriptionString { get; set; }
        public int CloseDrawerContentDescriptionString { get; set; }
    }
}
