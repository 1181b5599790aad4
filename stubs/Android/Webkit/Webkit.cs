// Stand-in for Android.Webkit of Mono.Android (stubs/Android): a web view that keeps the page it was given (no browser); not the real library.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Webkit
{
	/// <summary>Keeps the URL (or the data) it was asked to load and tells its WebViewClient the page started and finished.</summary>
	public class WebView : AbsoluteLayout
	{
		private WebViewClient m_client;

		public WebView(Context context)
			: base(context)
		{
		}

		public WebView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public virtual string Url { get; private set; }

		public virtual WebSettings Settings { get; } = new DeviceWebSettings();

		public WebChromeClient WebChromeClient { get; private set; }

		public virtual void SetWebChromeClient(WebChromeClient client) => WebChromeClient = client;

		public virtual void SetWebViewClient(WebViewClient client) => m_client = client;

		public virtual void LoadUrl(string url)
		{
			if (m_client != null && m_client.ShouldOverrideUrlLoading(this, url))
				return;
			Load(url);
		}

		/// <summary>
		/// The encoding argument is ignored and the data is kept as given; Android uses the
		/// encoding, for example to read base64 data.
		/// </summary>
		public virtual void LoadData(string data, string mimeType, string encoding) => Load("data:" + mimeType + "," + data);

		private void Load(string url)
		{
			Url = url;
			MainLoop.Instance.Post(() =>
			{
				if (Url != url)
					return;
				m_client?.OnPageStarted(this, url, null);
				m_client?.OnPageFinished(this, url);
			});
		}

		/// <summary>A page given as HTML data shows its body's text, as a person reads it; other pages their URL.</summary>
		internal override void Describe(List<string> parts)
		{
			var url = Url ?? "";
			if (url.StartsWith("data:text/html", StringComparison.Ordinal))
			{
				var text = Regex.Replace(Regex.Replace(url.Substring(url.IndexOf(',') + 1), "<head>.*?</head>|<[^>]*>", " ", RegexOptions.Singleline), @"\s+", " ").Trim();
				parts.Add("text \"" + (text.Length > 160 ? text.Substring(0, 160) + "..." : text) + "\"");
			}
			else
				parts.Add("url " + (url.Length > 80 ? url.Substring(0, 80) + "..." : url));
			base.Describe(parts);
		}
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;

		public virtual void OnPageStarted(WebView view, string url, Bitmap favicon)
		{
		}

		public virtual void OnPageFinished(WebView view, string url)
		{
		}
	}

	public class WebChromeClient : Java.Lang.Object
	{
		public virtual void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback)
		{
		}
	}

	public class GeolocationPermissions : Java.Lang.Object
	{
		public interface ICallback : IJavaObject
		{
			void Invoke(string origin, bool allow, bool retain);
		}
	}

	public abstract class WebSettings : Java.Lang.Object
	{
		public abstract bool DisplayZoomControls { get; set; }

		public abstract bool DomStorageEnabled { get; set; }

		public abstract bool JavaScriptEnabled { get; set; }

		public abstract string UserAgentString { get; set; }

		public abstract void SetGeolocationEnabled(bool flag);
	}

	internal sealed class DeviceWebSettings : WebSettings
	{
		public override bool DisplayZoomControls { get; set; } = true;

		public override bool DomStorageEnabled { get; set; }

		public override bool JavaScriptEnabled { get; set; }

		/// <summary>
		/// Starts as null; Android returns the device's default user agent until one is set.
		/// </summary>
		public override string UserAgentString { get; set; }

		public bool GeolocationEnabled { get; private set; }

		public override void SetGeolocationEnabled(bool flag) => GeolocationEnabled = flag;
	}

	/// <summary>The web views' cookies: kept per domain, as "name=value" lines.</summary>
	public abstract class CookieManager : Java.Lang.Object
	{
		public static CookieManager Instance { get; } = new DeviceCookieManager();

		public abstract void SetAcceptCookie(bool accept);

		public abstract void SetCookie(string url, string value);

		public abstract string GetCookie(string url);

		public abstract void RemoveAllCookie();

		private sealed class DeviceCookieManager : CookieManager
		{
			private readonly Dictionary<string, Dictionary<string, string>> m_cookies = new Dictionary<string, Dictionary<string, string>>();
			private bool m_accept = true;

			public override void SetAcceptCookie(bool accept) => m_accept = accept;

			public override void SetCookie(string url, string value)
			{
				if (!m_accept)
					return;
				var pair = value.Split(';')[0];
				var equals = pair.IndexOf('=');
				var name = equals < 0 ? pair : pair.Substring(0, equals);
				lock (m_cookies)
				{
					// Cookies are keyed by the exact url string, so a cookie set for one page is
					// not returned for another page of the same domain, as Android would return
					// it; attributes after the first ';' are dropped.
					if (!m_cookies.TryGetValue(url, out var cookies))
						m_cookies[url] = cookies = new Dictionary<string, string>();
					cookies[name.Trim()] = pair.Trim();
				}
			}

			public override string GetCookie(string url)
			{
				lock (m_cookies)
					return m_cookies.TryGetValue(url, out var cookies) ? string.Join("; ", cookies.Values) : null;
			}

			public override void RemoveAllCookie()
			{
				lock (m_cookies)
					m_cookies.Clear();
			}
		}
	}
}
