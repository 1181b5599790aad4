/*
 * Records which store package installed the app and reports whether it came from one of the listed
 * market packages.
 */
using Android.App;
using Android.Content.PM;
using Libronix.Utility;
using Libronix.Utility.Logging;
using System;
using System.Linq;

namespace Lorvinix.Mobile.Android
{
  public static class PackageInstallationSources
  {
    /// <summary>
    /// These are the installer package names treated as a market install. The Android and Amazon
    /// lists are checked the same way.
    /// </summary>
    public static readonly string[] AndroidMarketPackages = new string[] { "com.android.vending", "com.google.android.feedback" };
    public static readonly string[] AmazonMarketPackages = new string[] { "com.amazon.venezia" };
  }

  public sealed class PackageManifest
  {
    private static readonly Logger Log = LogManager.GetLogger(typeof(PackageManifest).Name);

    private readonly string m_installationSource;

    public static PackageManifest Create()
    {
      try
      {
        // The installer name can be null when the app was installed by a means the system does not
        // record. In that case the manifest still gets created, with a null source.
        var installerPackageName = Application.Context.PackageManager.GetInstallerPackageName(Application.Context.PackageName);
        Log.Info("App installerPackageName={0}", installerPackageName);

        return new PackageManifest(installerPackageName);
      }
      catch (PackageManager.NameNotFoundException ex)
      {
        Log.Error("Could not get package info: {0}", ex);
        // Returns null rather than throwing, so callers of Create must handle a missing manifest.
        return null;
      }
    }

    public string InstallationSource
    {
      get { return m_installationSource; }
    }

    public bool IsInstalledFromMarket()
    {
      // A null source means the app was not installed from a market. Otherwise the source must
      // exactly match one of the listed names.
      return (m_installationSource != null) && (
        PackageInstallationSources.AndroidMarketPackages.Contains(InstallationSource) ||
        PackageInstallationSources.AmazonMarketPackages.Contains(InstallationSource));
    }

    private PackageManifest(string installationSource)
    {
      m_installationSource = installationSource;
    }
  }
}
