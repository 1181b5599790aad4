/*
 * Shows a BrowserViewModel's requested address inside a dialog: on creation it builds a full-size
 * WebView, starts loading RequestedUri, and hands back an AlertDialog wrapping it.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Lorvinix.Mobile.ViewModels.Android;
using Lorvinix.Mobile.ViewModels.Browser;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace Torbevex.TVApp.Android.Views
{
	[Register("torbevex/tvapp/android/views/BrowserDialog")]
	[MvxViewFor(typeof(BrowserViewModel))]
	[OurMvxOwnedViewModelFragment]
	public class BrowserDialog : MvxDialogFragment
	{
		public new BrowserViewModel ViewModel
		{
			// A base view model of another type throws InvalidCastException here.
			get { return (BrowserViewModel)base.ViewModel; }
			set { base.ViewModel = value; }
		}

		public override Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			// The base dialog is discarded; the AlertDialog built below is returned instead.
			base.OnCreateDialog(savedInstanceState);
			// Runs before ViewModel is read below.
			this.EnsureBindingContextIsSet();

			var webView = new global::Android.Webkit.WebView(Activity);
			webView.LoadUrl(ViewModel.RequestedUri.ToString());
			webView.LayoutParameters = new global::Android.Views.ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

			var builder = new AlertDialog.Builder(Activity);
			builder.SetView(webView);

			return builder.Create();
		}
	}
}
