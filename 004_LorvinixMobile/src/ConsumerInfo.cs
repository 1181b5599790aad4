/*
 * Holds a token and secret, set by the constructor and read-only to other code.
 */
namespace Lorvinix.Mobile
{
	public sealed class ConsumerInfo
	{
		public ConsumerInfo(string token, string secret)
		{
			Token = token;
			Secret = secret;
		}

		public string Token { get; private set; }
		public string Secret { get; private set; }
	}
}
