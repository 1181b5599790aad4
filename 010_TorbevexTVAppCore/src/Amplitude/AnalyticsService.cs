/*
 * Turns app navigation and video actions into analytics calls. The public methods build a page
 * path and title, or an event category, and pass them to the two protected helpers. Those helpers
 * log the values and then hand them to the abstract Core methods, which a subclass implements to
 * do the actual sending.
 */
using System;
using Libronix.Utility;
using Libronix.Utility.Logging;

namespace Torbevex.TVApp.Core.Amplitude
{
	public abstract class AnalyticsService
	{
		private static readonly Logger Log = LogManager.GetLogger(nameof(AnalyticsService));

		protected TimeSpan DispatchInterval { get; } = TimeSpan.FromSeconds(10.0);

		public void SetUserId(string userId)
		{
			SetParameterCore("&uid", userId);
		}

		public void SendHomePageInfo()
		{
			SendScreenView("/", "Home");
		}

		public void SendItemPageInfo(string pagePath, string pageTitle)
		{
			SendScreenView("/item/" + pagePath, pageTitle);
		}

		public void SendMediaPageInfo(string pagePath, string pageTitle)
		{
			SendScreenView("/media/" + pagePath, pageTitle);
		}

		public void SendSearchPageInfo(string searchText)
		{
			// The search text is URL-encoded only in the path; the title keeps the text as typed,
			// and SendScreenView then appends the product suffix to it.
			SendScreenView($"/search?q={UrlEncoding.Encode(searchText)}", $"Search - {searchText}");
		}

		public void SendVideoEvent(string action, string label, int value)
		{
			SendEvent("Video", action, label, value);
		}

		protected void SendScreenView(string page, string title)
		{
			// Every page title gets the suffix, so "Home" becomes "Home - Torbevex TV".
			title = title + " - Torbevex TV";
			Log.Debug("Sending page: {0} {1}", page, title);
			SendScreenViewCore(page, title);
		}

		protected void SendEvent(string category, string action, string label, int value)
		{
			Log.Debug("Sending event: {0} {1} {2} {3}", category, action, label, value);
			SendEventCore(category, action, label, value);
		}

		protected abstract void SetParameterCore(string key, string value);
		protected abstract void SendScreenViewCore(string page, string title);
		protected abstract void SendEventCore(string category, string action, string label, int value);
	}
}
