using System;
using System.IO;
using System.Reflection;
using Android.Runtime;
using Libronix.Utility.Platform;
using Lorvinix.Mobile;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// The device the tests run on: one data folder of the stand-in device for the whole run, the
	/// app's configuration, and the service endpoint kind.
	/// </summary>
	public static class TestDevice
	{
		public const string EndpointKind = ServiceEndpointUtility.EndpointKindSecure;

		public static void Start()
		{
			lock (s_lock)
			{
				if (s_started)
					return;
				DeviceHost.SetDataFolder(Path.Combine(Path.GetTempPath(), "tvapp-tests-" + Guid.NewGuid().ToString("N")));
				ConfigurationLocator.RegisterConfigurationAssembly(new AssemblyName("Torbevex.TVApp.Core"));
				ServiceEndpointUtility.RegisterServiceEndpointKindProvider(new DeviceSettingsServiceEndpointKindProvider(new DeviceSettings(new LocalDeviceDataConnectorProviderFactory())));
				s_started = true;
			}
		}

		/// <summary>
		/// Stores the service endpoint kind in the device settings of another device's data folder.
		/// </summary>
		public static void SetEndpointKind(string dataFolder, string kind)
		{
			InDataFolder(dataFolder, () =>
			{
				using (var settings = new DeviceSettings(new LocalDeviceDataConnectorProviderFactory()))
					settings.SetStringValue(DeviceSettings.KeyServiceEndpointKind, kind);
			});
		}

		/// <summary>
		/// Runs the action with another device's data folder as the app's home folder.
		/// </summary>
		public static void InDataFolder(string dataFolder, Action action)
		{
			lock (s_lock)
			{
				var home = Environment.GetEnvironmentVariable("HOME");
				Directory.CreateDirectory(Path.Combine(dataFolder, "Documents"));
				Environment.SetEnvironmentVariable("HOME", dataFolder);
				try
				{
					action();
				}
				finally
				{
					Environment.SetEnvironmentVariable("HOME", home);
				}
			}
		}

		static readonly object s_lock = new object();
		static bool s_started;
	}
}
