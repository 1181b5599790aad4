namespace Lorvinix.Mobile
{
	using System;
	using System.Linq;
	using Libronix.Utility;
	using Libronix.Utility.Logging;

	public static class ServiceEndpointUtility
	{
		public const string EndpointKindSecure = "Secure";
		public const string EndpointKindInternal = "Internal";
		public const string EndpointKindBeta = "Beta";
		public const string EndpointKindTest = "Test";
		public const string EndpointKindDebug = "Debug";

		public static readonly string[] SupportedEndpointKinds = new[] {
			EndpointKindSecure,
			EndpointKindInternal,
			EndpointKindBeta,
			EndpointKindTest,
			EndpointKindDebug,
		};

		private static readonly Logger Log = LogManager.GetLogger(typeof(ServiceEndpointUtility).Name);
		private static IServiceEndpointKindProvider s_serviceEndpointKindProvider;

		public static IServiceEndpointKindProvider ServiceEndpointKindProvider
		{
			get { return s_serviceEndpointKindProvider; }
			private set
			{
				// Registration is one-shot; a second call throws even when it passes the same
				// provider.
				if (s_serviceEndpointKindProvider != null)
					throw new InvalidOperationException("ServiceEndpointKindProvider can only be registered once.");

				s_serviceEndpointKindProvider = value;
			}
		}

		public static void RegisterServiceEndpointKindProvider(IServiceEndpointKindProvider serviceEndpointKindProvider)
		{
			ServiceEndpointKindProvider = serviceEndpointKindProvider;
		}

		/// <summary>
		/// Returns the registered kind when it is one of the supported kinds, otherwise falls back
		/// to Secure.
		/// </summary>
		public static string GetPrefix()
		{
			// A provider must be registered before any endpoint is resolved.
			Verify.IsNotNull(ServiceEndpointKindProvider);

			var knownKind = ServiceEndpointKindProvider.GetKind();
			if (SupportedEndpointKinds.Contains(knownKind))
				return knownKind;

			// A null kind falls back silently; only an unrecognised non-null kind is warned about.
			if (knownKind != null)
				Log.Warn(
					"Requested unknown service endpoint kind override {0}, returning {1}",
					knownKind,
					EndpointKindSecure);

			return EndpointKindSecure;
		}

		/// <summary>
		/// Gets the absolute <see cref="Uri"/> for a config hostname key, assuming the app.config file contains a host
		/// key of the same name of the form "blah.blah.blah.com" or "https://blah.blah.blah.com". If such a key does not
		/// exist, an exception is thrown.
		/// </summary>
		/// <param name="keyNameFollowingPrefix">The key name without the assumed protocol/secureness prefix.</param>
		/// <returns>An absolute URI for the unqualified host name.</returns>
		public static Uri GetConfigurationUri(string keyNameFollowingPrefix)
		{
			if (keyNameFollowingPrefix == null)
				throw new ArgumentNullException("keyNameFollowingPrefix");

			var prefix = GetPrefix();

			// The key is the kind followed by the name, e.g. kind "Beta" and name "Api" read the
			// key "BetaApi".
			return ConfigurationUtility.GetUri(prefix + keyNameFollowingPrefix);
		}

		public static Uri GetConfigurationUri(string keyNameFollowingPrefix, string relativePath)
		{
			var uri = GetConfigurationUri(keyNameFollowingPrefix);

			if (string.IsNullOrEmpty(relativePath))
				return uri;

			// A leading slash is rejected, so the path is always appended to the base rather than
			// replacing its path.
			if (relativePath[0] == '/')
				throw new ArgumentException("relativePath must not start with a slash.", "relativePath");

			// because Uri (new Uri(Uri, relativePath)) sucks.
			if (uri.AbsoluteUri.EndsWith("/", StringComparison.Ordinal))
				return new Uri(uri.AbsoluteUri + relativePath);

			return new Uri(uri.AbsoluteUri + "/" + relativePath);
		}
	}
}
