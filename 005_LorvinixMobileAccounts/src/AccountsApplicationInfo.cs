/*
 * Supplies account settings on top of ApplicationInfo: brand-tagged help URLs built from the
 * AuthServicesBaseUri configuration value, and a choice between two consumer credentials by
 * endpoint name. Subclasses pass the application name, both ConsumerInfo values and an optional
 * storefront to the constructor, and these never change afterwards.
 */
using System;

using Lorvinix.DeviceServices.Client;

using Libronix.Utility;

namespace Lorvinix.Mobile.Accounts
{
	public abstract class AccountsApplicationInfo: ApplicationInfo
	{
		readonly ConsumerInfo m_secureConsumerInfo;
		readonly ConsumerInfo m_testConsumerInfo;
		readonly string m_storefront;

		/// <summary>
		/// Each URL resolves a relative path such as passwordreset?brand= plus the storefront
		/// against the configured AuthServicesBaseUri and returns it as an absolute string.
		/// </summary>
		public override string LostPasswordUrl { get { return ServiceEndpointUtility.GetConfigurationUri("AuthServicesBaseUri", "passwordreset?brand={0}".FormatInvariant(Storefront)).AbsoluteUri; } }
		public override string TermsAndConditionsUrl { get { return ServiceEndpointUtility.GetConfigurationUri("AuthServicesBaseUri", "terms?brand={0}".FormatInvariant(Storefront)).AbsoluteUri; } }
		public virtual string PrivacyPolicyUrl { get { return ServiceEndpointUtility.GetConfigurationUri("AuthServicesBaseUri", "privacy?brand={0}".FormatInvariant(Storefront)).AbsoluteUri;  } }

		public string Storefront
		{
			get { return m_storefront; }
		}

		/// <summary>
		/// A null endpoint counts as Secure. Any name outside the six listed throws
		/// ArgumentOutOfRangeException, with the name passed as the parameter name.
		/// </summary>
		protected override ConsumerInfo GetConsumerInfoForEndpoint(string endpoint)
		{
			if (endpoint == null || endpoint == "Secure" || endpoint == "Beta")
			{
				return m_secureConsumerInfo;
			}
			else if (endpoint == "Test" || endpoint == "Internal" || endpoint == "Debug")
			{
				return m_testConsumerInfo;
			}
			else
			{
				throw new ArgumentOutOfRangeException(endpoint);
			}
		}

		protected AccountsApplicationInfo(string applicationName, bool supportsRemoteNotification, ConsumerInfo secureConsumerInfo, ConsumerInfo testConsumerInfo, string storefront = null)
			: base(applicationName, supportsRemoteNotification)
		{
			m_secureConsumerInfo = secureConsumerInfo;
			m_testConsumerInfo = testConsumerInfo;
			m_storefront = storefront;
		}
	}
}
