/*
 * Sets up an Android WebView and copies cookies from the app's cookie manager into the platform
 * cookie store. InitializeWebView triggers the first copy, and a CookiesChanged handler copies
 * again after every change. Static flags, shared by all web views, make sure the handler is
 * attached once and skip the copy while it is current. ClearCookieManagerBeforeNextSync arms a
 * one-time wipe of the platform store before the next copy.
 */
using System;
using System.Linq;
using System.Net;
using Java.Net;
using Libronix.Utility.Net;
using Android.Webkit;
using Libronix.Utility.Logging;

namespace Lorvinix.Mobile.Android
{
  public static class WebViewUtility
  {
    private static readonly Logger Log = LogManager.GetLogger(typeof(WebViewUtility).Name);

    /// <summary>
    /// True while the platform store holds the last copy; the change handler resets it.
    /// </summary>
    private static bool s_loadedCookies = false;
    private static bool s_subscribedToCookiesChanged = false;
    private static bool s_clearCookieManagerBeforeNextSync = false;

    public static void ClearCookieManagerBeforeNextSync()
    {
      s_clearCookieManagerBeforeNextSync = true;
    }

    public static void InitializeWebView(
      global::Android.Webkit.WebView webView, 
      Libronix.Utility.Net.CookieManager cookieManager, 
      ApplicationInfo applicationInfo)
    {
      LoadWebViewCookies(cookieManager);
      webView.Settings.UserAgentString = applicationInfo.UserAgent;
      webView.Settings.JavaScriptEnabled = true;
      webView.Settings.DomStorageEnabled = true;
      webView.Settings.SetGeolocationEnabled(true);
      webView.SetWebChromeClient(new OurWebChromeClient());
      webView.Settings.DisplayZoomControls = false;
    }

    private static void LoadWebViewCookies(Libronix.Utility.Net.CookieManager cookieManager)
    {
      if (!s_loadedCookies)
      {
        Log.Info("Loading cookies");
        if (!s_subscribedToCookiesChanged)
        {
          // Subscribes once per process, and the handler captures this first cookieManager, so
          // managers passed in later are never subscribed to.
          cookieManager.CookiesChanged += (sender, args) =>
          {
            Log.Info("Cookies changed - clearing loaded flag");
            s_loadedCookies = false;
            LoadWebViewCookies(cookieManager);
          };
          s_subscribedToCookiesChanged = true;
        }

        if (s_clearCookieManagerBeforeNextSync)
        {
          Log.Info("Removing all cookies from Android CookieManager");
          // The flag is cleared before the wipe so that each request wipes only once.
          s_clearCookieManagerBeforeNextSync = false;
          global::Android.Webkit.CookieManager.Instance.RemoveAllCookie();
        }

        var cookies = cookieManager.GetUriCookies();
        foreach (var uriCookie in cookies)
        {
          var domain = uriCookie.Cookie.Domain;
          // For example, example.com becomes .example.com on JellyBean and later, while
          // .example.com becomes example.com on older versions.
          if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.JellyBean)
          {
            if (!domain.StartsWith('.'))
            {
              domain = "." + domain;
            }
          }
          else
          {
            if (domain.StartsWith('.'))
            {
              domain = domain.Substring(1);
            }
          }
          global::Android.Webkit.CookieManager.Instance.SetCookie(domain, uriCookie.Cookie.ToString());
        }

        s_loadedCookies = true;
      }
    }

    private class OurWebChromeClient : WebChromeClient
    {
      public override void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback)
      {
        // Grants geolocation to every origin without a prompt; false means the grant is not
        // retained.
        callback.Invoke(origin, true, false);
      }
    }
  }
}
