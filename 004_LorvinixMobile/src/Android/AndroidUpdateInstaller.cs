/*
 * Installs app updates on Android by opening a downloadable APK in the system viewer. Updates are
 * allowed only when no package manifest is found or the app did not come from a market. An entry
 * qualifies when at least one of its assets passes IsDownloadUrl, and installing then hands the
 * first such asset's URL to an ACTION_VIEW intent.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Net;
using Libronix.Utility;
using Libronix.Utility.IfNotNull;
using Libronix.Utility.Logging;
using Lorvinix.Mobile.Update;
using Application = Android.App.Application;
using Uri = System.Uri;

namespace Lorvinix.Mobile.Android
{
	public sealed class AndroidUpdateInstaller : UpdateInstaller
	{
		private static readonly Logger Log = LogManager.GetLogger(typeof(AndroidUpdateInstaller).Name);

		public override string Platform { get { return "android"; } }

		public override Task<bool> CanInstallUpdates()
		{
			var manifest = PackageManifest.Create();
			var result = manifest == null || !manifest.IsInstalledFromMarket();
			return Task.FromResult(result);
		}

		protected override bool CanInstallUpdateCore(EntryDto entry)
		{
			// EmptyIfNull makes an entry with a null asset list report false instead of throwing.
			return entry.Assets.EmptyIfNull().Any(IsDownloadUrl);
		}

		protected override async Task InstallUpdateCore(EntryDto entry)
		{
			// Besides finding the platform, we need to guarantee it's an APK and has a valid URL
			var asset = entry.Assets.FirstOrDefault(IsDownloadUrl);

			// IfNotNull lets the log line show an empty URL when no asset matched, before the null
			// check below.
			Log.Info("Launching view action on update APK: {0}", asset.IfNotNull(x => x.Url));
			if (asset != null)
				Application.Context.StartActivity(
					new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(asset.Url.AbsoluteUri))
						.SetFlags(ActivityFlags.NewTask)
				);
		}

		/// <summary>
		/// An asset qualifies only if its platform is "android", its type is "apk" and its URL is
		/// non-null.
		/// </summary>
		private bool IsDownloadUrl(AssetDto x)
		{
			return x.Platform == Platform && x.Type == "apk" && x.Url != null;
		}
	}
}
