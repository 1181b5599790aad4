/*
 * Second rating step, pushed by RatingFragment into the same IFragmentFlipperHost, that asks
 * whether to share the chosen rating. It reads the item id and title under RatingFragment's keys
 * and the rating under KeyRating. Share and Cancel both publish a SetRatingMessage, with the share
 * flag true or false, then a ClosedMessage, and dismiss. Back returns to the rating step instead.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Torbevex.TVApp.Core;
using Torbevex.TVApp.Core.ViewModels;
using Lorvinix.Mobile.Android;
using Lorvinix.Mobile.Android.Views;
using MvvmCross;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Plugin.Messenger;

namespace Torbevex.TVApp.Android.Views
{
	[global::Android.Runtime.Register("torbevex/tvapp/android/views/ShareRatingFragment")]
	public class ShareRatingFragment : MvxDialogFragment, IOnBackPressedListener
	{
		public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, Bundle savedInstanceState)
		{
			// These are the keys RatingFragment writes; GetInt gives 0 if the rating is missing.
			m_ratingItemId = Arguments.GetString(RatingFragment.KeyRatingItemId);
			m_ratingItemTitle = Arguments.GetString(RatingFragment.KeyRatingItemTitle);
			m_rating = Arguments.GetInt(KeyRating);

			var view = inflater.Inflate(Resource.Layout.share_rating_fragment, null);

			var cancelButton = view.FindViewById<Button>(Resource.Id.shareRatingCancelButton);
			cancelButton.Text = OurResources.CancelCaption;
			cancelButton.Click += OnCancelButtonClicked;

			var shareButton = view.FindViewById<Button>(Resource.Id.shareRatingButton);
			shareButton.Text = OurResources.ShareCaption;
			shareButton.Click += OnShareButtonClicked;

			m_fragmentFlipperHost = (IFragmentFlipperHost)ParentFragment;
			m_fragmentFlipperHost.SetTitle(OurResources.ShareRatingTitle);

			return view;
		}

		public bool OnBackPressed()
		{
			// Back pops to the previous step in the host instead of closing the dialog.
			m_fragmentFlipperHost.PopFragment();
			return true;
		}

		void OnCancelButtonClicked(object sender, EventArgs e)
		{
			// Cancel still records the rating, only without sharing.
			Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new SetRatingMessage(this, m_ratingItemId, m_ratingItemTitle, m_rating, false));
			Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ClosedMessage(this));
			Dismiss();
		}

		void OnShareButtonClicked(object sender, EventArgs e)
		{
			Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new SetRatingMessage(this, m_ratingItemId, m_ratingItemTitle, m_rating, true));
			Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ClosedMessage(this));
			Dismiss();
		}

		IFragmentFlipperHost m_fragmentFlipperHost;
		int m_rating;
		string m_ratingItemId;
		string m_ratingItemTitle;

		/// <summary>
		/// Bundle key RatingFragment uses to pass the integer rating.
		/// </summary>
		public const string KeyRating = "rating";
	}
}
