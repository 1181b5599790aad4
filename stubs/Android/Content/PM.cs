// Stand-in for Android.Content.PM of Mono.Android (stubs/Android): the package manager answers what the host set; not the real library.
using System;
using Android.Runtime;
using Android.Util;

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges
	{
		Mcc = 1,
		Mnc = 2,
		Locale = 4,
		Touchscreen = 8,
		Keyboard = 16,
		KeyboardHidden = 32,
		Navigation = 64,
		Orientation = 128,
		ScreenLayout = 256,
		UiMode = 512,
		ScreenSize = 1024,
	}

	public enum Permission
	{
		Denied = -1,
		Granted = 0,
	}

	public enum ScreenOrientation
	{
		Unspecified = -1,
		Landscape = 0,
		Portrait = 1,
		User = 2,
		Behind = 3,
		Sensor = 4,
		Nosensor = 5,
		SensorLandscape = 6,
		SensorPortrait = 7,
		ReverseLandscape = 8,
		ReversePortrait = 9,
		FullSensor = 10,
		UserLandscape = 11,
		UserPortrait = 12,
	}

	[Flags]
	public enum PackageInfoFlags
	{
		Activities = 1,
		MetaData = 128,
	}

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName;
		public string VersionName;
		public int VersionCode;
	}

	public abstract class PackageManager : Java.Lang.Object
	{
		public const string FeatureLeanback = "android.software.leanback";

		public abstract bool HasSystemFeature(string name);

		public abstract Permission CheckPermission(string permName, string pkgName);

		public abstract string GetInstallerPackageName(string packageName);

		public abstract Intent GetLaunchIntentForPackage(string packageName);

		public abstract PackageInfo GetPackageInfo(string packageName, [GeneratedEnum] PackageInfoFlags flags);

		public class NameNotFoundException : AndroidException
		{
			public NameNotFoundException(string message)
				: base(message)
			{
			}
		}
	}

	internal sealed class DevicePackageManager : PackageManager
	{
		public override bool HasSystemFeature(string name) => DeviceHost.Features.Contains(name);

		/// <summary>
		/// Every permission for every package is reported Granted, where Android answers Denied for
		/// a permission that is not held.
		/// </summary>
		public override Permission CheckPermission(string permName, string pkgName) => Permission.Granted;

		public override string GetInstallerPackageName(string packageName) => packageName == DeviceHost.PackageName ? DeviceHost.InstallerPackageName : throw new ArgumentException("Unknown package " + packageName);

		public override Intent GetLaunchIntentForPackage(string packageName) => packageName == DeviceHost.PackageName && DeviceHost.LauncherActivity != null ? new Intent(DeviceHost.ApplicationInstance, DeviceHost.LauncherActivity).AddCategory(Intent.CategoryLauncher) : null;

		/// <summary>
		/// The flags are ignored, so the info never carries activities or meta-data. Only the
		/// host's own package is known.
		/// </summary>
		public override PackageInfo GetPackageInfo(string packageName, [GeneratedEnum] PackageInfoFlags flags)
		{
			if (packageName != DeviceHost.PackageName)
				throw new NameNotFoundException(packageName);
			return new PackageInfo { PackageName = packageName, VersionName = DeviceHost.VersionName, VersionCode = DeviceHost.VersionCode };
		}
	}
}
