// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Libronix.Utility.Logging;

namespace Libronix.Utility.Net
{
	/// <summary>
	/// One HTTP request: its URI, method, settings, extra headers and body; sent over HttpClient.
	/// </summary>
	public abstract class WebServiceRequestBase
	{
		protected WebServiceRequestBase(Uri uri)
		{
			Uri = uri ?? throw new ArgumentNullException(nameof(uri));
		}

		public Uri Uri { get; }

		public string Method { get; set; } = "GET";

		public WebServiceRequestSettings Settings { get; set; }

		public WebHeaderCollection AdditionalHeaders { get; set; }

		internal byte[] Content { get; set; }

		internal string ContentType { get; set; }

		/// <summary>
		/// Sends the request and reads the whole response. Cookies the response sets go to the settings'
		/// cookie manager. A failure to get any response becomes a WebServiceException.
		/// </summary>
		protected async Task<ReceivedResponse> SendAsync(CancellationToken cancellationToken)
		{
			var settings = Settings ?? new WebServiceRequestSettings();
			using (var message = new HttpRequestMessage(new HttpMethod(Method), Uri))
			using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
			{
				if (Content != null)
				{
					message.Content = new ByteArrayContent(Content);
					message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(ContentType);
				}
				if (settings.UserAgent != null)
					message.Headers.TryAddWithoutValidation("User-Agent", settings.UserAgent);
				var authorization = settings.AuthorizationHeaderCreator?.Invoke(new WebServiceRequestInfo(Uri, Method));
				if (authorization != null)
					message.Headers.TryAddWithoutValidation("Authorization", authorization);
				var cookieHeader = settings.CookieManager?.CookieContainer.GetCookieHeader(Uri);
				if (!string.IsNullOrEmpty(cookieHeader))
					message.Headers.TryAddWithoutValidation("Cookie", cookieHeader);
				if (AdditionalHeaders != null)
				{
					foreach (var name in AdditionalHeaders.AllKeys)
					{
						if (!message.Headers.TryAddWithoutValidation(name, AdditionalHeaders[name]) && message.Content != null)
							message.Content.Headers.TryAddWithoutValidation(name, AdditionalHeaders[name]);
					}
				}

				timeout.CancelAfter(settings.DefaultTimeout ?? s_defaultTimeout);
				try
				{
					using (var response = await s_client.SendAsync(message, timeout.Token).ConfigureAwait(false))
					{
						var body = await response.Content.ReadAsStringAsync(timeout.Token).ConfigureAwait(false);
						var headers = new WebHeaderCollection();
						foreach (var header in response.Headers.Concat(response.Content.Headers))
						{
							foreach (var value in header.Value)
								headers.Add(header.Key, value);
						}
						if (settings.CookieManager != null && response.Headers.TryGetValues("Set-Cookie", out var setCookies))
						{
							foreach (var setCookie in setCookies)
								StoreCookie(settings.CookieManager, setCookie);
						}
						return new ReceivedResponse(response.StatusCode, headers, body);
					}
				}
				catch (HttpRequestException e)
				{
					throw new WebServiceException("{0} {1} failed: {2}".FormatInvariant(Method, Uri, e.Message), null, e);
				}
				catch (OperationCanceledException e) when (!cancellationToken.IsCancellationRequested)
				{
					throw new WebServiceException("{0} {1} timed out.".FormatInvariant(Method, Uri), null, e);
				}
			}
		}

		private void StoreCookie(CookieManager cookieManager, string setCookie)
		{
			try
			{
				cookieManager.SetCookies(Uri, setCookie);
			}
			catch (CookieException e)
			{
				// As a browser does, a cookie the URI may not set (e.g. for another domain) is dropped.
				Log.Warn("Cookie from {0} not stored: {1}", Uri, e.Message);
			}
		}

		protected sealed class ReceivedResponse
		{
			public ReceivedResponse(HttpStatusCode statusCode, WebHeaderCollection headers, string body)
			{
				StatusCode = statusCode;
				Headers = headers;
				Body = body;
			}

			public HttpStatusCode StatusCode { get; }

			public WebHeaderCollection Headers { get; }

			public string Body { get; }
		}

		static readonly HttpClient s_client = new HttpClient(new SocketsHttpHandler { UseCookies = false }) { Timeout = Timeout.InfiniteTimeSpan };
		static readonly TimeSpan s_defaultTimeout = TimeSpan.FromSeconds(100);
		static readonly Logger Log = LogManager.GetLogger(nameof(WebServiceRequestBase));
	}
}
