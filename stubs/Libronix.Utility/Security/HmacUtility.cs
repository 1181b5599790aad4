// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Libronix.Utility.Security
{
	public static class HmacUtility
	{
		/// <summary>
		/// The base64 HMAC-SHA1 of the UTF-8 text under the UTF-8 key.
		/// </summary>
		public static string ComputeHmacSha1Base64(string key, string text)
		{
			return Convert.ToBase64String(HMACSHA1.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(text)));
		}
	}
}
