/*
 * Shows the second rating step, asking whether to share a rating that has already been chosen. The
 * item id and title are read under RatingFragment's keys and the rating under KeyRating. Share
 * publishes a SetRatingMessage with sharing on, then ClosedMessage. Cancel publishes
 * ClosedMessage, then a SetRatingMessage with sharing off, so the rating is still sent when the
 * user declines to share. Back sends no message and returns to the previous step through the
 * parent's IFragmentFlipperHost.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Torbevex.TVApp.Core;
using Lorvinix.Mobile.Android.Views;
using MvvmCross;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Torbevex.TVApp.Android.LeanbackViews
{

	[Register("torbevex/tvapp/android/leanbackviews/ShareRatingFragment")]
	public class ShareRatingFragment : MvxDialogFragment, IOnBackPressedListener
	{
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// make the fragment expand to fit its width
			if (container is FrameLayout)
				(container as FrameLayout).SetMinimumWidth(0);

			// get arguments
			m_ratingItemId = Arguments.GetString(RatingFragment.KeyRatingItemId);
			m_ratingItemTitle = Arguments.GetString(RatingFragment.KeyRatingItemTitle);
			// GetInt returns 0 when the key is absent.
			m_rating = Arguments.GetInt(KeyRating);

			var view = inflater.Inflate(Resource.Layout.share_rating, null);

			var cancelButton = view.FindViewById<Button>(Resource.Id.cancelButton);
			cancelButton.Text = OurResources.CancelCaption;
			cancelButton.Click += OnCancelButtonClicked;

			var shareButton = view.FindViewById<Button>(Resource.Id.shareButton);
			shareButton.Text = OurResources.ShareCaption;
			shareButton.Click += OnShareButtonClicked;

			// get the fragment flipper host
			m_fragmentFlipperHost = (IFragmentFlipperHost) ParentFragment;

			var titleTextView = view.FindViewById<TextView>(Resource.Id.titleTextView);
			titleTextView.Text = OurResources.ShareRatingTitle;

			return view;
		}

		public bool OnBackPressed()
		{
			// Popping the fragment flipper shows the previous step. Returning true stops the back
			// press from being handled anywhere else.
			m_fragmentFlipperHost.PopFragment();
			return true;
		}

		void OnCancelButtonClicked(object sender, EventArgs e)
		{
			Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Publish(new ClosedMessage(this));
			// Here ClosedMessage is published before SetRatingMessage, which is the reverse of the
			// order in OnShareButtonClicked.
			Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Publish(new SetRatingMessage(this, m_ratingItemId, m_ratingItemTitle, m_rating, false));
			Dismiss();
		}

		void OnShareButtonClicked(object sender, EventArgs e)
		{
			Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Publish(new SetRatingMessage(this, m_ratingItemId, m_ratingItemTitle, m_rating, true));
			Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Publish(new ClosedMessage(this));
			Dismiss();
		}

		/// <summary>
		/// RatingFragment writes the chosen rating under this key.
		/// </summary>
		public const string KeyRating = "rating";

		int m_rating;
		string m_ratingItemId;
		string m_ratingItemTitle;
		IFragmentFlipperHost m_fragmentFlipperHost;
	}
}
