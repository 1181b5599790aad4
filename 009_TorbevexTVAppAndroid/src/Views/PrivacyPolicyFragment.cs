/*
 * Shows the privacy policy in a web view that is placed in MainViewModel's content frame and added
 * to the back stack. Each time the view is created, it subscribes again to the view model's
 * IsWorking flag to show or hide a progress bar. It then starts fetching the HTML from the view
 * model without waiting for it, and the page reaches the web view when that task completes.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Torbevex.TVApp.Core.ViewModels;
using Libronix.Utility;
using Lorvinix.Mobile.ViewModels.Android;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using MvvmCross.WeakSubscription;

namespace Torbevex.TVApp.Android.Views
{
	[Register("torbevex/tvapp/android/views/PrivacyPolicyFragment")]
	[MvxViewFor(typeof(PrivacyPolicyViewModel))]
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, AddToBackStack = true)]
	[OurMvxOwnedViewModelFragment]
	public class PrivacyPolicyFragment : ViewModelFragment<PrivacyPolicyViewModel>
	{
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			this.EnsureBindingContextIsSet();

			var view = inflater.Inflate(Resource.Layout.fragment_privacy_policy, container, false);

			m_webView = view.FindViewById<global::Android.Webkit.WebView>(Resource.Id.web_view);
			m_progressBar = view.FindViewById<global::Android.Widget.ProgressBar>(Resource.Id.progress_bar);

			// Any subscription left from an earlier OnCreateView on this fragment is disposed
			// first, so a recreated view does not end up with two handlers.
			DisposableUtility.Dispose(ref m_disposables);
			m_disposables = new Disposables
			{
				ViewModel.WeakSubscribe(() => ViewModel.IsWorking, OnIsWorkingChanged),
			};

			// The task runs in the background, so the view is returned before its content arrives.
			_ = Load();

			return view;
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			DisposableUtility.Dispose(ref m_disposables);
		}

		void OnIsWorkingChanged(object sender, PropertyChangedEventArgs e)
		{
			m_progressBar.Visibility = ViewModel.IsWorking ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
		}

		private async Task Load()
		{
			string content = await ViewModel.GetPrivacyPolicyContentAsync();
			// When the content is null, the web view stays blank. The m_webView check covers a
			// view that has gone before the fetch finishes.
			if (content != null && m_webView != null)
			{
				// The charset travels inside the MIME type string, which is why the encoding
				// argument is null.
				m_webView.LoadData(content, c_contentType, null);
			}
		}

		const string c_contentType = "text/html; charset=UTF-8";
		global::Android.Webkit.WebView m_webView;
		global::Android.Widget.ProgressBar m_progressBar;
		Disposables m_disposables;
	}
}
