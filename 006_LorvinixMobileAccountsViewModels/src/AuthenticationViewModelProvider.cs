/*
 * Shows an optional follow-on view model after a successful sign-in or registration, through the
 * IoC-resolved view dispatcher. Each method returns whether anything was shown, so callers can
 * close themselves instead.
 */
using System;
using System.Reflection;
using MvvmCross;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace Lorvinix.Mobile.Accounts.ViewModels
{
	public sealed class AuthenticationViewModelProvider : AuthenticationViewModelProviderBase
	{
		private readonly Type m_postSignInViewModel;
		private readonly Type m_postRegisterViewModel;

		public AuthenticationViewModelProvider(Type postSignInViewModel = null, Type postRegisterViewModel = null)
		{
			// Each type must implement IMvxViewModel; null is accepted and means there is no
			// follow-on view model for that case.
			if(postSignInViewModel != null && !typeof(IMvxViewModel).GetTypeInfo().IsAssignableFrom(postSignInViewModel.GetTypeInfo()))
			{
				throw new ArgumentException("Invalid view model", nameof(postSignInViewModel));
			}

			if (postRegisterViewModel != null && !typeof(IMvxViewModel).GetTypeInfo().IsAssignableFrom(postRegisterViewModel.GetTypeInfo()))
			{
				throw new ArgumentException("Invalid view model", nameof(postRegisterViewModel));
			}

			m_postSignInViewModel = postSignInViewModel;
			m_postRegisterViewModel = postRegisterViewModel;
		}

		public override bool ShowPostSignInViewModel()
		{
			if (m_postSignInViewModel != null)
			{
				Mvx.IoCProvider.Resolve<IMvxViewDispatcher>().ShowViewModel(new MvxViewModelRequest(m_postSignInViewModel, null, null));
				return true;
			}

			return false;
		}

		public override bool ShowPostRegisterViewModel()
		{
			// Registration falls back to the sign-in type. For example, if only a sign-in type is
			// given, both methods show it, and with neither type set both return false.
			var viewModel = m_postRegisterViewModel ?? m_postSignInViewModel;
			if (viewModel != null)
				Mvx.IoCProvider.Resolve<IMvxViewDispatcher>().ShowViewModel(new MvxViewModelRequest(viewModel, null, null));

			return viewModel != null;
		}
		
	}
}
