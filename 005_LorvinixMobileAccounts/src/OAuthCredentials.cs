/*
 * Holds the OAuth consumer and access token/secret pairs that ServiceClientFactory reads to sign
 * requests.
 */
namespace Lorvinix.Mobile.Accounts
{
    public sealed class OAuthCredentials
    {
        public string ConsumerToken { get; set; }

        public string ConsumerSecret { get; set; }
        public string AccessToken { get; set; }
        public string AccessSecret { get; set; }
    }
}
