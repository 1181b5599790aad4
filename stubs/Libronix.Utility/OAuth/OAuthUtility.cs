// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using Libronix.Utility.Security;

namespace Libronix.Utility.OAuth
{
	public static class OAuthUtility
	{
		/// <summary>
		/// The value of an OAuth 1.0 Authorization header for the request (RFC 5849, HMAC-SHA1): the signature
		/// covers the method, the URI without query, and the oauth and query parameters; the key is
		/// consumerSecret&amp;accessSecret. Without an access token, oauth_token is left out.
		/// </summary>
		public static string CreateHmacSha1AuthorizationHeaderValue(Uri uri, string method, string consumerKey, string consumerSecret, string accessToken, string accessSecret)
		{
			var oauthParameters = new List<KeyValuePair<string, string>>
			{
				Pair("oauth_consumer_key", consumerKey),
				Pair("oauth_nonce", Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant()),
				Pair("oauth_signature_method", "HMAC-SHA1"),
				Pair("oauth_timestamp", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture)),
			};
			if (accessToken != null)
				oauthParameters.Add(Pair("oauth_token", accessToken));
			oauthParameters.Add(Pair("oauth_version", "1.0"));

			var queryParameters = uri.Query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries)
				.Select(x => x.Split('=', 2))
				.Select(x => Pair(Decode(x[0]), x.Length == 2 ? Decode(x[1]) : ""));
			var normalizedParameters = string.Join("&", oauthParameters.Concat(queryParameters)
				.Select(x => Pair(Encode(x.Key), Encode(x.Value)))
				.OrderBy(x => x.Key, StringComparer.Ordinal).ThenBy(x => x.Value, StringComparer.Ordinal)
				.Select(x => x.Key + "=" + x.Value));
			var baseString = method.ToUpperInvariant() + "&" + Encode(uri.GetLeftPart(UriPartial.Path)) + "&" + Encode(normalizedParameters);
			var signature = HmacUtility.ComputeHmacSha1Base64(Encode(consumerSecret) + "&" + Encode(accessSecret), baseString);

			oauthParameters.Add(Pair("oauth_signature", signature));
			return "OAuth " + string.Join(", ", oauthParameters.Select(x => Encode(x.Key) + "=\"" + Encode(x.Value) + "\""));
		}

		private static KeyValuePair<string, string> Pair(string key, string value) => new KeyValuePair<string, string>(key, value);

		private static string Encode(string value) => Uri.EscapeDataString(value ?? "");

		private static string Decode(string value) => Uri.UnescapeDataString(value.Replace('+', ' '));
	}
}
