using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Torbevex.TVApp.Core;
using Torbevex.TVApp.Core.ViewModels;
using Libronix.Utility.Logging;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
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
			// Closing item details is reported as done without closing the view; as on the phone,
			// the home rows reload the watchlist and recently watched items.
			var detailsVm = viewModel as ItemDetailsViewModel;
			if (detailsVm != null)
			{
				var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
				messenger.Publish(new ReloadWatchlistMessage(this));
				messenger.Publish(new ReloadRecentlyWatchedMessage(this));
				return Task.FromResult(true);
			}

			return base.Close(viewModel);
		}

		private static readonly Logger Log = LogManager.GetLogger(typeof(Setup).Name);
	}
}
