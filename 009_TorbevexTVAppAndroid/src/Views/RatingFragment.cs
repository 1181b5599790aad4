/*
 * Dialog step that asks the user to rate an item, reading the item id, title and kids-mode flag
 * from its arguments. It must sit inside a parent fragment that implements IFragmentFlipperHost,
 * which shows its title and receives the next step. In kids mode, picking a rating publishes it as
 * not shared and closes at once. Otherwise it pushes ShareRatingFragment with the rating. "Not
 * now" publishes only a close message and dismisses.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using Torbevex.TVApp.Core;
using Lorvinix.Mobile.Android;
using Lorvinix.Mobile.Android.Views;
using Lorvinix.Mobile.Android.Utility.Java;
using MvvmCross;
using MvvmCross.Plugin.Messenger;

namespace Torbevex.TVApp.Android.Views
{
	[global::Android.Runtime.Register("torbevex/tvapp/android/views/RatingFragment")]
	public class RatingFragment : DialogFragment
	{
		public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			// Arguments must be set before the dialog is shown; a missing key gives null or false
			// rather than an error.
			m_ratingItemId = Arguments.GetString(KeyRatingItemId);
			m_ratingItemTitle = Arguments.GetString(KeyRatingItemTitle);
			m_isKidsMode = Arguments.GetBoolean(KeyIsKidsMode);

			var view = inflater.Inflate(Resource.Layout.rating_fragment, null);

			// The cast throws if there is no parent fragment or it is not an IFragmentFlipperHost;
			// the host is kept for the push in OnRatingClicked.
			m_fragmentFlipperHost = (IFragmentFlipperHost)ParentFragment;
			m_fragmentFlipperHost.SetTitle(OurResources.RatingTitle);

			m_ratingBar = view.FindViewById<RatingBar>(Resource.Id.ratingBar);
			m_ratingBar.RatingBarChange += OnRatingClicked;

			var cancelButton = view.FindViewById<Button>(Resource.Id.rateNotNowButton);
			cancelButton.Text = OurResources.NotNowCaption;
			cancelButton.Click += OnNotNowClicked;

			return view;
		}

		void OnRatingClicked(object sender, System.EventArgs e)
		{
			// The fractional rating is truncated, e.g. 3.5 stars becomes 3.
			var rating = (int)m_ratingBar.Rating;

			var drawable = m_ratingBar.ProgressDrawable;
			ColorFilter colorFilter = null;
			var color = new Color(ContextCompat.GetColor(Context, Resource.Color.rating_selected));
			// For a layered drawable only its last layer is tinted, with SrcAtop; a single
			// drawable is tinted with SrcIn.
			if (drawable is LayerDrawable multiRatingDrawable)
			{
				drawable = multiRatingDrawable.GetDrawable(multiRatingDrawable.NumberOfLayers - 1);
				colorFilter = new PorterDuffColorFilter(color, PorterDuff.Mode.SrcAtop);
			}
			else
			{
				colorFilter = new PorterDuffColorFilter(color, PorterDuff.Mode.SrcIn);
			}

			drawable.SetColorFilter(colorFilter);

			// Kids mode skips the share step: the rating is published with the share flag false,
			// then the dialog closes.
			if (m_isKidsMode)
			{
				Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new SetRatingMessage(this, m_ratingItemId, m_ratingItemTitle, rating, false));
				Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ClosedMessage(this));
				Dismiss();
				return;
			}

			// The share step gets the same id and title keys, plus the integer rating under
			// ShareRatingFragment.KeyRating.
			var fragmentArguments = new global::Android.OS.Bundle();
			fragmentArguments.PutString(KeyRatingItemId, m_ratingItemId);
			fragmentArguments.PutString(KeyRatingItemTitle, m_ratingItemTitle);
			fragmentArguments.PutInt(ShareRatingFragment.KeyRating, rating);
			var fragment = Fragment.Instantiate(Activity, JavaUtility.GetJavaName<ShareRatingFragment>(), fragmentArguments);
			m_fragmentFlipperHost.PushFragment(c_shareRatingFragmentTag, fragment);
		}

		void OnNotNowClicked(object sender, EventArgs e)
		{
			Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ClosedMessage(this));
			Dismiss();
		}

		IFragmentFlipperHost m_fragmentFlipperHost;
		string m_ratingItemId;
		string m_ratingItemTitle;
		RatingBar m_ratingBar;
		private bool m_isKidsMode;

		public const string KeyRatingItemId = "ratingItemId";
		public const string KeyRatingItemTitle = "ratingItemTitle";
		public const string KeyIsKidsMode = "isKidsMode";

		const string c_shareRatingFragmentTag = "ShareRatingFragment";
	}
}
