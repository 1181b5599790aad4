/*
 * Settings screen hosted in the content frame of MainViewModel's activity and added to the back
 * stack. It colours its background and shows or hides the subscription tab from the view model's
 * IsKidsMode and HasPlusSubscription, then keeps both up to date through weak subscriptions that
 * last only as long as the view does. A kids-mode change also switches the main activity's logo.
 */
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Views;
using Lorvinix.Mobile;
using Lorvinix.Mobile.ViewModels;
using Lorvinix.Mobile.ViewModels.Android;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using MvvmCross.WeakSubscription;
using Torbevex.TVApp.Core.ViewModels;
using System.ComponentModel;
using Libronix.Utility;
using Android.Widget;

namespace Torbevex.TVApp.Android.Views
{
	[OurMvxOwnedViewModelFragment]
	[MvxFragmentPresentation(
		ActivityHostViewModelType = typeof(MainViewModel),
		FragmentContentId = Resource.Id.content_frame,
		AddToBackStack = true),
	Register("torbevex/tvapp/android/views/SettingsFragment")]
	[MvxViewFor(typeof(SettingsViewModel))]
	public class SettingsFragment : ViewModelFragment<SettingsViewModel>
	{
		private Disposables m_subscriptions;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			this.EnsureBindingContextIsSet();

			// Inflated with the container to get its layout parameters but not attached, since the
			// fragment manager attaches the returned view.
			var fragmentContainer = this.BindingInflate(Resource.Layout.SettingsFragment, container, false);

			// Starts with the kids or normal header colour; later IsKidsMode changes recolour it.
			fragmentContainer.SetBackgroundColor(new Color(ContextCompat.GetColor(Context, ViewModel.IsKidsMode ? Resource.Color.tvapp_bg_kids : Resource.Color.relatedHeaderColor)));

			m_subscriptions = new Disposables
			{
				ViewModel.WeakSubscribe(() => ViewModel.IsKidsMode, OnIsKidsModeChanged),
				ViewModel.WeakSubscribe(() => ViewModel.HasPlusSubscription, OnHasPlusSubscriptionChanged)
			};

			var subscriptionTab = fragmentContainer.FindViewById<RelativeLayout>(Resource.Id.SubscriptionTab);
			// Gone rather than Invisible, so the tab takes no space when there is no Plus
			// subscription.
			subscriptionTab.Visibility = ViewModel.HasPlusSubscription ? ViewStates.Visible : ViewStates.Gone;
			return fragmentContainer;
		}
		private void OnIsKidsModeChanged(object sender, PropertyChangedEventArgs args)
		{
			((MainActivity)Activity).SetKidsLogo(ViewModel.IsKidsMode);
			// Both the root view and the fragment's own view are recoloured, so the area around
			// the fragment matches as well.
			var backgroundColor = ViewModel.IsKidsMode ? new Color(ContextCompat.GetColor(Context, Resource.Color.tvapp_bg_kids)) : new Color(ContextCompat.GetColor(Context, Resource.Color.relatedHeaderColor));
			View.RootView.SetBackgroundColor(backgroundColor);
			View.SetBackgroundColor(backgroundColor);
		}

		private void OnHasPlusSubscriptionChanged(object sender, PropertyChangedEventArgs args)
		{
			// Looked up on each change rather than cached, because the view is rebuilt when the
			// fragment returns from the back stack.
			var subscriptionTab = View.FindViewById<RelativeLayout>(Resource.Id.SubscriptionTab);
			subscriptionTab.Visibility = ViewModel.HasPlusSubscription ? ViewStates.Visible : ViewStates.Gone;
		}

		/// <summary>
		/// Subscriptions live only while the view exists, since the handlers use View; OnCreateView
		/// subscribes again when the view is rebuilt, for example on returning from the back stack.
		/// </summary>
		public override void OnDestroyView()
		{
			base.OnDestroyView();

			DisposableUtility.Dispose(ref m_subscriptions);
		}

		public override void OnDestroy()
		{
			base.OnDestroy();

			DisposableUtility.Dispose(ref m_subscriptions);
		}
	}
}
