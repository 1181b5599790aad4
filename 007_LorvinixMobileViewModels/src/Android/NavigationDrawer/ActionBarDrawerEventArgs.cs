/*
 * Carries drawer callback data. Each event fills only the properties its callback supplies and
 * leaves the rest at their defaults.
 */
namespace Lorvinix.Mobile.ViewModels.Android.NavigationDrawer
{
    using System;
    using global::Android.Views;

    internal sealed class ActionBarDrawerEventArgs : EventArgs
    {
        public View DrawerView { get; set; }
        public float SlideOffset { get; set; }
        public int NewState { get; set; }
    }
}
