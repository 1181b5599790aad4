/*
 * Drawer toggle that republishes each drawer callback as a .NET event, so code can react to the
 * drawer without subclassing the toggle. Each override raises its event first and then calls the
 * base implementation. As a result, subscribers run before the toggle does its own handling of the
 * callback.
 */
namespace Lorvinix.Mobile.ViewModels.Android.NavigationDrawer
{
    using System;
    using Libronix.Utility;
    using global::Android.App;
    using global::Android.Support.V7.App;
    using global::Android.Views;

    internal sealed class ActionBarDrawerToggleWithEvents : ActionBarDrawerToggle
    {
        public event EventHandler<ActionBarDrawerEventArgs> DrawerClosed;
        public event EventHandler<ActionBarDrawerEventArgs> DrawerOpened;
        public event EventHandler<ActionBarDrawerEventArgs> DrawerSlide;
        public event EventHandler<ActionBarDrawerEventArgs> DrawerStateChanged;

        public ActionBarDrawerToggleWithEvents(Activity activity, global::Android.Support.V4.Widget.DrawerLayout drawerLayout,
            int openDrawerContentDescRes, int closeDrawerContentDescRes)
            : base(activity, drawerLayout, openDrawerContentDescRes,
                closeDrawerContentDescRes)
        {
        }

        public override void OnDrawerClosed(View drawerView)
        {
            // Only DrawerView is set; SlideOffset and NewState stay at zero.
            this.DrawerClosed.Raise(this, new ActionBarDrawerEventArgs() { DrawerView = drawerView });
            base.OnDrawerClosed(drawerView);
        }

        public override void OnDrawerOpened(View drawerView)
        {
            this.DrawerOpened.Raise(this, new ActionBarDrawerEventArgs() { DrawerView = drawerView });
            base.OnDrawerOpened(drawerView);
        }

        public override void OnDrawerSlide(View drawerView, float slideOffset)
        {
            // SlideOffset is passed through unchanged from the callback.
            this.DrawerSlide.Raise(this, new ActionBarDrawerEventArgs() { DrawerView = drawerView, SlideOffset = slideOffset });
            base.OnDrawerSlide(drawerView, slideOffset);
        }

        public override void OnDrawerStateChanged(int newState)
        {
            // This callback has no view, so DrawerView is null in these arguments.
            this.DrawerStateChanged.Raise(this, new ActionBarDrawerEventArgs() { NewState = newState });
            base.OnDrawerStateChanged(newState);
        }
    }
}
