/*
 * Shows a dialog asking the user to confirm a purchase and reports the choice through the
 * MvvmCross messenger. Purchase publishes ConfirmPurchaseMessage and then ClosedMessage before
 * dismissing. Cancel and the back key publish only ClosedMessage and dismiss.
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

	[Register("torbevex/tvapp/android/leanbackviews/PurchaseConfirmationFragment")]
	public class PurchaseConfirmationFragment : MvxDialogFragment, IOnBackPressedListener
	{
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			// make the fragment expand to fit its width
			if (container is FrameLayout)
				(container as FrameLayout).SetMinimumWidth(0);

			// The layout is inflated with no root view, so any layout parameters on its root
			// element are not applied.
			var view = inflater.Inflate(Resource.Layout.purchase_confirmation, null);

			var cancelButton = view.FindViewById<Button>(Resource.Id.cancelButton);
			cancelButton.Text = OurResources.CancelCaption;
			cancelButton.Click += OnCancelButtonClicked;

			var purchaseButton = view.FindViewById<Button>(Resource.Id.purchaseButton);
			purchaseButton.Text = OurResources.PurchaseCaption;
			purchaseButton.Click += OnPurchaseButtonClicked;

			var titleTextView = view.FindViewById<TextView>(Resource.Id.titleTextView);
			titleTextView.Text = "Are you sure you want to purchase this item?";

			return view;
		}

		/// <summary>
		/// Returning true marks the back press as handled.
		/// </summary>
		public bool OnBackPressed()
		{
			Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Publish(new ClosedMessage(this));
			Dismiss();
			return true;
		}

		void OnCancelButtonClicked(object sender, EventArgs e)
		{
			Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Publish(new ClosedMessage(this));
			Dismiss();
		}

		void OnPurchaseButtonClicked(object sender, EventArgs e)
		{
			// The confirmation is published before ClosedMessage, so subscribers see the purchase
			// before the dialog reports that it closed.
			Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Publish(new ConfirmPurchaseMessage(this));
			Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Publish(new ClosedMessage(this));
			Dismiss();
		}
	}
}
