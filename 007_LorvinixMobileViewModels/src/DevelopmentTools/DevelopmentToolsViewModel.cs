/*
 * Screen model that lists the development tools from a provider and dispatches a selection by tool
 * kind. Choice tools are raised through ChoiceRequested for a subscriber to handle, and action
 * tools run at once.
 */
namespace Lorvinix.Mobile.ViewModels.DevelopmentTools
{
	using System;
	using System.Collections.ObjectModel;
	using Libronix.Utility;
	using MvvmCross.Base;
	using MvvmCross.Commands;

	public sealed class DevelopmentToolsViewModel : ViewModelBase
	{
		private readonly ReadOnlyCollection<DevelopmentToolViewModel> m_tools;
		private MvxCommand<DevelopmentToolViewModel> m_selectToolCommand;

		public DevelopmentToolsViewModel(DevelopmentToolViewModelProvider provider)
		{
			// The list is built once, at construction, and never changes afterwards.
			m_tools = provider.CreateTools();
		}

		public ReadOnlyCollection<DevelopmentToolViewModel> Tools
		{
			get { return m_tools; }
		}

		public MvxCommand<DevelopmentToolViewModel> SelectToolCommand
		{
			// Created lazily on first access and then reused.
			get { return m_selectToolCommand ?? (m_selectToolCommand = new MvxCommand<DevelopmentToolViewModel>(DoSelectTool)); }
		}

		private void DoSelectTool(DevelopmentToolViewModel viewModel)
		{
			// A null tool matches neither test and is ignored, as are label tools.
			if (viewModel is ChoiceDevelopmentToolViewModel)
			{
				EventHandlerUtility.Raise(ChoiceRequested, this, new MvxValueEventArgs<ChoiceDevelopmentToolViewModel>((ChoiceDevelopmentToolViewModel)viewModel));
			}
			else if (viewModel is ActionDevelopmentToolViewModel)
			{
				((ActionDevelopmentToolViewModel)viewModel).Execute();
			}
		}

		public event EventHandler<MvxValueEventArgs<ChoiceDevelopmentToolViewModel>> ChoiceRequested;
	}
}
