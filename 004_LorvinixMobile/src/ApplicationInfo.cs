/*
 * Describes the running app to the rest of the program: its name, assembly version, HTTP user
 * agent, remote-notification support and consumer credentials for each endpoint. The version and
 * user agent are computed once in the constructor from the concrete subclass's type, so a subclass
 * in another assembly reports that assembly's version. Subclasses supply the credentials for an
 * endpoint prefix and may override the URLs.
 */
using Libronix.Utility;
using Libronix.Utility.Net;
using System;

namespace Lorvinix.Mobile
{
	public abstract class ApplicationInfo
	{
		readonly string m_applicationName;
		readonly string m_applicationVersion;
		readonly string m_userAgent;
		readonly bool m_supportsRemoteNotification;

		protected ApplicationInfo(string applicationName, bool supportsRemoteNotification)
		{
			m_applicationName = applicationName;
			m_applicationVersion = TypeUtility.GetAssembly(GetType()).GetName().Version.ToInvariantString();
			// Reads ApplicationName, so this must stay after m_applicationName is assigned.
			m_userAgent = HttpWebRequestUtility.CreateUserAgent(ApplicationName, GetType());
			m_supportsRemoteNotification = supportsRemoteNotification;
		}

		public string ApplicationName => m_applicationName;

		public string ApplicationVersion => m_applicationVersion;

		public virtual string LostPasswordUrl => null;

		public virtual string TermsAndConditionsUrl => null;

		public ConsumerInfo GetConsumerInfo()
		{
			return GetConsumerInfoForEndpoint(ServiceEndpointUtility.GetPrefix());
		}

		protected abstract ConsumerInfo GetConsumerInfoForEndpoint(string endpoint); 

		public string UserAgent => m_userAgent;

		public bool SupportsRemoteNotification => m_supportsRemoteNotification;
	}
}
