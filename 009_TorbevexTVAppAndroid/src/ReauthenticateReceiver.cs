using System.Collections.Generic;
using Android.Content;
using Lorvinix.Mobile.Accounts.ViewModels;
using MvvmCross;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using Torbevex.TVApp.Core.ViewModels;

namespace Torbevex.TVApp.Android
{
	/// <summary>
	/// Receives the request AndroidUserReauthenticationService broadcasts when the services no
	/// longer accept the stored credentials, and brings the person back to sign in: the sign-in
	/// dialog on a phone, the intro (sign in by code) on a TV.
	/// </summary>
	public sealed class ReauthenticateReceiver : BroadcastReceiver
	{
		public ReauthenticateReceiver(bool isTelevision)
		{
			m_isTelevision = isTelevision;
		}

		public override void OnReceive(Context context, Intent intent)
		{
			var request = m_isTelevision
				? new MvxViewModelRequest(typeof(IntroViewModel), null, null)
				: new MvxViewModelRequest(typeof(SignInViewModel), new MvxBundle(new Dictionary<string, string> { { SignInViewModelBase.ReasonKey, SignInViewModelBase.ReasonReauthenticate } }), null);
			Mvx.IoCProvider.Resolve<IMvxViewDispatcher>().ShowViewModel(request);
		}

		private readonly bool m_isTelevision;
	}
}
