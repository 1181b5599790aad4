/*
 * Builds the Cast framework's full-screen expanded controller screen, adding a menu that holds a
 * cast route button.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Gms.Cast.Framework.Media.Widget;
using Android.Gms.Cast.Framework;

namespace Torbevex.TVApp.Android
{
	[Activity (Name = "com.torbevex.tvapp.android.ExpandedControlsActivity")]
    public class ExpandedControlsActivity : ExpandedControllerActivity
	{
		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			base.OnCreateOptionsMenu (menu);
			MenuInflater.Inflate (Resource.Menu.expanded_controller, menu);
			// Binds the media_route_menu_item entry to the cast route chooser, so that item must
			// exist in the expanded_controller menu inflated just above.
			CastButtonFactory.SetUpMediaRouteButton (this, menu, Resource.Id.media_route_menu_item);
			return true;
		}
	}
}
