/*
 * Builds the development tool list: three built-in tools created through MvvmCross's view model
 * loader, followed by whatever a subclass returns from CreateToolsCore.
 */
namespace Lorvinix.Mobile.ViewModels.DevelopmentTools
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;

	using Lorvinix.Mobile.ViewModels.Util;

	using MvvmCross;

	public class DevelopmentToolViewModelProvider
	{
		public ReadOnlyCollection<DevelopmentToolViewModel> CreateTools()
		{
			var tools = new List<DevelopmentToolViewModel>
						{
							MvxViewModelUtility.LoadViewModel<ServiceEndpointViewModel>(),
							MvxViewModelUtility.LoadViewModel<UpdateChannelViewModel>(),
							MvxViewModelUtility.LoadViewModel<NetworkConnectivityServiceViewModel>(),

						};
			// Subclass tools come after the built-in three, in the order the override yields them.
			tools.AddRange(CreateToolsCore());
			return tools.AsReadOnly();
		}

		protected virtual IEnumerable<DevelopmentToolViewModel> CreateToolsCore()
		{
			// By default no extra tools are added.
			return new DevelopmentToolViewModel[] { };
		}
	}
}
