using System;
using Lorvinix.Mobile.ViewModels;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;

namespace Lorvinix.Mobile.Accounts.ViewModels
{
	/// <summary>
	/// Base of the intro screen, from which the user signs in, registers, skips signing in, or
	/// opens the development tools.
	/// </summary>
	public abstract class IntroViewModelBase : ViewModelBase
	{
		private bool m_showDevelopmentToolsLink;
		private MvxCommand m_signInCommand;
		private MvxCommand m_registerCommand;
		private MvxCommand m_skipCommand;
		private MvxCommand m_showDevelopmentToolsCommand;
		private readonly MvxSubscriptionToken m_signedInToken;

		/// <summary>
		/// A sign-in or registration that succeeds from the intro ends the intro too.
		/// </summary>
		protected IntroViewModelBase()
		{
			m_signedInToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().SubscribeOnMainThread<AuthenticationViewModelBase.ShowingNextViewModelMessage>(x => ShowNextViewModelCore());
		}

		/// <summary>
		/// Raised just before the next screen is shown, so the view can move on.
		/// </summary>
		public event EventHandler<EventArgs> ShowingNextViewModel;

		public bool ShowDevelopmentToolsLink
		{
			get => m_showDevelopmentToolsLink;
			protected set => SetPropertyField(() => ShowDevelopmentToolsLink, value, ref m_showDevelopmentToolsLink);
		}

		public IMvxCommand SignInCommand => m_signInCommand ?? (m_signInCommand = new MvxCommand(ShowSignInView));

		public IMvxCommand RegisterCommand => m_registerCommand ?? (m_registerCommand = new MvxCommand(ShowRegisterView));

		/// <summary>
		/// Goes on to the next screen without signing in.
		/// </summary>
		public IMvxCommand SkipCommand => m_skipCommand ?? (m_skipCommand = new MvxCommand(ShowNextViewModel));

		public IMvxCommand ShowDevelopmentToolsCommand => m_showDevelopmentToolsCommand ?? (m_showDevelopmentToolsCommand = new MvxCommand(ShowDevelopmentToolsViewModel));

		protected void ShowNextViewModel()
		{
			ShowingNextViewModel?.Invoke(this, EventArgs.Empty);
			ShowNextViewModelCore();
		}

		protected abstract void ShowSignInView();
		protected abstract void ShowRegisterView();
		protected abstract void ShowNextViewModelCore();
		protected abstract void ShowDevelopmentToolsViewModel();
	}
}
