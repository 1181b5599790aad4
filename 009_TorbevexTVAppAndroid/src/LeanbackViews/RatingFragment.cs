/*
 * Shows the first step of rating an item: a rating bar with rate and cancel buttons. The item id,
 * title and kids-mode flag come from Arguments under the public keys below. In kids mode, Rate
 * publishes a SetRatingMessage with sharing off, then ClosedMessage, and dismisses. Otherwise Rate
 * passes the id, title and rating to a ShareRatingFragment pushed onto the parent fragment, which
 * must implement IFragmentFlipperHost.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Torbevex.TVApp.Core;
using Lorvinix.Mobile.Android.Utility.Java;
using Lorvinix.Mobile.Android.Views;
using MvvmCross;

namespace Torbevex.TVApp.Android.LeanbackViews
{

	[Register("torbevex/tvapp/android/leanbackviews/RatingFragment")]
	public class RatingFragment : DialogFragment
	{
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			// make the fragment expand to fit its width
			if (container is FrameLayout)
				(container as FrameLayout).SetMinimumWidth(0);

			// get arguments
			m_ratingItemId = Arguments.GetString(KeyRatingItemId);
			m_ratingItemTitle = Arguments.GetString(KeyRatingItemTitle);
			// GetBoolean returns false when the key is absent, so a missing flag means non-kids
			// mode.
			m_isKidsMode = Arguments.GetBoolean(KeyIsKidsMode);

			var view = inflater.Inflate(Resource.Layout.rating, null);

			// A parent fragment that does not implement IFragmentFlipperHost makes this cast
			// throw. A null parent passes the cast, and the failure then comes later at
			// PushFragment.
			m_fragmentFlipperHost = (IFragmentFlipperHost) ParentFragment;

			var titleTextView = view.FindViewById<TextView>(Resource.Id.titleTextView);
			titleTextView.Text = OurResources.RatingTitle;

			m_ratingBar = view.FindViewById<RatingBar>(Resource.Id.ratingBar);

			var rateButton = view.FindViewById<Button>(Resource.Id.rateButton);
			rateButton.Text = OurResources.RateCaption;
			rateButton.Click += OnRateClicked;

			var cancelButton = view.FindViewById<Button>(Resource.Id.cancelButton);
			cancelButton.Text = OurResources.CancelCaption;
			cancelButton.Click += OnCancelClicked;

			return view;
		}

		void OnRateClicked(object sender, EventArgs e)
		{
			// The cast truncates a fractional rating, so 3.5 stars becomes 3.
			var rating = (int) m_ratingBar.Rating;

			if (m_isKidsMode)
			{
				Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Publish(new SetRatingMessage(this, m_ratingItemId, m_ratingItemTitle, rating, false));
				Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Publish(new ClosedMessage(this));
				Dismiss();
			}
			else
			{
				// ShareRatingFragment reads these values back with the same keys.
				var parameters = new Bundle();
				parameters.PutString(KeyRatingItemId, m_ratingItemId);
				parameters.PutString(KeyRatingItemTitle, m_ratingItemTitle);
				parameters.PutInt(ShareRatingFragment.KeyRating, rating);

				// push the share rating fragment onto the fragment flipper host
				var fragment = Instantiate(Activity, JavaUtility.GetJavaName<ShareRatingFragment>(), parameters);
				// This dialog is not dismissed here; ShareRatingFragment publishes ClosedMessage
				// and dismisses itself when the user shares or cancels.
				m_fragmentFlipperHost.PushFragment(TagShareRatingFragment, fragment);
			}
		}

		void OnCancelClicked(object sender, EventArgs e)
		{
			Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Publish(new ClosedMessage(this));
			Dismiss();
		}

		/// <summary>
		/// Callers must put these keys in Arguments before showing the fragment, because
		/// OnCreateView reads them from Arguments.
		/// </summary>
		public const string KeyRatingItemId = "ratingItemId";
		public const string KeyRatingItemTitle = "ratingItemTitle";
		public const string KeyIsKidsMode = "isKidsMode";

		string m_ratingItemId;
		string m_ratingItemTitle;
		IFragmentFlipperHost m_fragmentFlipperHost;
		RatingBar m_ratingBar;
		bool m_isKidsMode;

		const string TagShareRatingFragment = "ShareRatingFragment";
	}
}
