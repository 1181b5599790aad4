using System;
using System.Net.Http;
using System.Threading.Tasks;
using Libronix.Utility.Logging;
using Lorvinix.Mobile.Accounts;
using Lorvinix.Mobile.ViewModels;
using MvvmCross;

namespace Torbevex.TVApp.Core.ViewModels
{
	public class PrivacyPolicyViewModel : ViewModelBase
	{
		private static readonly Logger Log = LogManager.GetLogger(typeof(PrivacyPolicyViewModel).Name);
		private readonly string m_privacyPolicyUrl;

		public PrivacyPolicyViewModel(AccountsApplicationInfo appInfo)
		{
			m_privacyPolicyUrl = appInfo.PrivacyPolicyUrl;
		}

		public string PrivacyUrl => m_privacyPolicyUrl;

		/// <summary>
		/// Returns the policy text, or null after logging and alerting the user when a WebException
		/// or an HttpRequestException is caught; other exceptions propagate.
		/// </summary>
		public async Task<string> GetPrivacyPolicyContentAsync()
		{
			try
			{
				using var httpClient = new HttpClient();
				using (StartWorking())
				{
					// ConfigureAwait(true) resumes on the calling context, so the working scopes
					// are disposed there.
					using (StartNetworkWorking())
						return await httpClient.GetStringAsync(m_privacyPolicyUrl).ConfigureAwait(true);
				}
			}
			catch (Exception e) when (e is System.Net.WebException || e is HttpRequestException)
			{
				Log.Error("{0}", e);
				Mvx.IoCProvider.Resolve<IUserInteraction>().Alert(OurResources.ErrorLoadingContent, null);
				return null;
			}
		}
	}
}
