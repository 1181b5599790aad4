/*
 * Drives the intro screen. It shows a set of messages, lets the user pick one, and rotates them
 * every ten seconds when there is more than one. Sign-in, registration and development-tools
 * actions navigate to their view models, and moving on closes this view model. The development
 * tools link starts from the saved AppModel setting, and EnableDevelopmentTools both turns the
 * link on and saves that setting.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Libronix.Utility;
using Lorvinix.Mobile;
using Lorvinix.Mobile.Accounts.ViewModels;
using Lorvinix.Mobile.ViewModels;
using Lorvinix.Mobile.ViewModels.DevelopmentTools;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Torbevex.TVApp.Core.ViewModels
{
	public sealed class IntroViewModel : IntroViewModelBase
	{
		public IntroViewModel(AppModel appModel)
		{
			m_appModel = appModel;
			// The setting is nullable, and when it has never been set the base class value for the
			// link is kept.
			var showDevelopmentTools = m_appModel.ShowDevelopmentTools;
			if (showDevelopmentTools != null)
				ShowDevelopmentToolsLink = showDevelopmentTools.Value;
			m_messages = new IntroMessage[]
			{
				new IntroMessage(IntroMessageImage.Grow, OurResources.IntroMessageGrowTitle, OurResources.IntroMessageGrowContent),
			}.AsReadOnly();
			m_selectedMessageIndex = 0;

			// Rotation is set up only for more than one message. With the single message here no
			// caller exists, so the null-conditional call in SwitchToMessage does nothing.
			if (m_messages.Count > 1)
			{
				m_messageSwitcherCaller = new DelayedTaskCaller(TimeSpan.FromSeconds(10), SwitchToNextMessage, TaskScheduler.FromCurrentSynchronizationContext());
				m_messageSwitcherCaller.CallSoon();
			}
		}

		public MvxCommand<int> SelectMessageCommand => m_selectMessageCommand ?? (m_selectMessageCommand = new MvxCommand<int>(SwitchToMessage));

		public ReadOnlyCollection<IntroMessage> Messages => m_messages;

		public IntroMessage SelectedMessage => m_messages[m_selectedMessageIndex];
		public static string SelectedMessageProperty = ExpressionUtility.GetPropertyName<IntroViewModel, IntroMessage>(x => x.SelectedMessage);

		public void EnableDevelopmentTools()
		{
			ShowDevelopmentToolsLink = true;

			// persist in case developer quits the app
			m_appModel.ShowDevelopmentTools = true;
		}

		protected override void ShowSignInView()
		{
			NavigationService.Navigate<SignInViewModel>();
		}

		protected override void ShowRegisterView()
		{
			NavigationService.Navigate<RegisterUserAccountViewModel>();
		}

		protected override void ShowNextViewModelCore()
		{
			Close(this);
		}

		protected override void ShowDevelopmentToolsViewModel()
		{
			NavigationService.Navigate<DevelopmentToolsViewModel>();
		}

		private void SwitchToNextMessage()
		{
			// Wraps to the first message after the last. With three messages, index 2 goes to 0
			// and index 0 goes to 1.
			SwitchToMessage(m_selectedMessageIndex < m_messages.Count - 1 ? m_selectedMessageIndex + 1 : 0);
		}

		private void SwitchToMessage(int index)
		{
			m_selectedMessageIndex = index;
			RaisePropertyChanged(() => SelectedMessage);
			// Each switch, timed or picked by the user, calls CallSoon again, which keeps the
			// rotation going.
			m_messageSwitcherCaller?.CallSoon();
		}

		public const int EnableDevelopmentToolsClickCount = 7;

		private readonly AppModel m_appModel;
		private readonly ReadOnlyCollection<IntroMessage> m_messages;
		private readonly DelayedTaskCaller m_messageSwitcherCaller;
		private MvxCommand<int> m_selectMessageCommand;
		private int m_selectedMessageIndex;
	}

	public sealed class IntroMessage
	{
		public IntroMessage(IntroMessageImage backgroundImage, string title, string content)
		{
			BackgroundImage = backgroundImage;
			Title = title;
			Content = content;
		}

		/// <summary>
		/// Holds the IntroMessageImage value passed to the constructor, typed as object.
		/// </summary>
		public object BackgroundImage { get; private set; }
		public string Title { get; private set; }
		public string Content { get; private set; }
	}
}
