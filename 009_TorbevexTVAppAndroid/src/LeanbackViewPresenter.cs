using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Torbevex.TVApp.Core.ViewModels;
using Libronix.Utility.Logging;
using MvvmCross.ViewModels;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace Torbevex.TVApp.Android
{
	public class LeanbackViewPresenter : MvxAppCompatViewPresenter
	{
		public LeanbackViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
			: base(androidViewAssemblies)
		{
		}

		public override Task<bool> Close(IMvxViewModel viewModel)
		{
			// Closing item details is reported as done without closing the view.
			var detailsVm = viewModel as ItemDetailsViewModel;
			if (detailsVm != null)
				return Task.FromResult(true);

			return base.Close(viewModel);
		}

		private static readonly Logger Log = LogManager.GetLogger(typeof(Setup).Name);
	}
}
