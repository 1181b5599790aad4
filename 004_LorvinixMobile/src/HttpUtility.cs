/*
 * Parses and builds URL query strings as an ordered list of key/value pairs that allows duplicate
 * and null keys. ParseQueryString strips a leading '?' and fills a collection by splitting on '&'
 * and the first '=', unescaping each part. ToString joins the pairs back and escapes them. Key
 * lookups ignore case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Lorvinix.Mobile
{
	public sealed class HttpUtility
	{
		public static HttpValueCollection ParseQueryString(string query)
		{
			if (query == null)
				throw new System.ArgumentNullException(nameof(query));
			if (query.Length > 0 && query[0] == '?')
				query = query.Substring(1);
			return new HttpValueCollection(query);
		}
	}

	public sealed class HttpValue
	{
		public HttpValue()
		{
		}

		public HttpValue(string key, string value)
		{
			Key = key;
			Value = value;
		}

		public string Key { get; set; }
		public string Value { get; set; }
	}

	public class HttpValueCollection : List<HttpValue>
	{
		public HttpValueCollection()
		{
		}

		public HttpValueCollection(string query)
			: this(query, true)
		{
		}

		/// <summary>
		/// When urlencoded is false, parts are stored exactly as written.
		/// </summary>
		public HttpValueCollection(string query, bool urlencoded)
		{
			if (!string.IsNullOrEmpty(query))
				FillFromString(query, urlencoded);
		}

		/// <summary>
		/// Uses the first pair whose key matches and throws InvalidOperationException when none
		/// does.
		/// </summary>
		public string this[string key]
		{
			get { return this.First(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase)).Value; }
			set { this.First(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase)).Value = value; }
		}

		public void Add(string key, string value)
		{
			Add(new HttpValue(key, value));
		}

		private void FillFromString(string query, bool urlencoded)
		{
			int length = (query != null) ? query.Length : 0;
			for (int i = 0; i < length; i++)
			{
				// Each outer pass reads one '&'-separated item, and the inner loop stops at '&' or
				// at the end, recording only the first '='. E.g. "a=b=c&d" gives ("a","b=c") then
				// (null,"d").
				int start = i;
				int equalsIndex = -1;
				while (i < length)
				{
					char ch = query[i];
					if (ch == '=')
					{
						if (equalsIndex < 0)
						{
							equalsIndex = i;
						}
					}
					else if (ch == '&')
					{
						break;
					}
					i++;
				}
				string name = null;
				string value = null;
				if (equalsIndex >= 0)
				{
					name = query.Substring(start, equalsIndex - start);
					value = query.Substring(equalsIndex + 1, (i - equalsIndex) - 1);
				}
				else
				{
					value = query.Substring(start, i - start);
				}
				if (urlencoded)
				{
					// Names and values are percent-decoded; '+' is left as is and not turned into
					// a space.
					Add(name == null ? null : System.Uri.UnescapeDataString(name), System.Uri.UnescapeDataString(value));
				}
				else
				{
					Add(name, value);
				}
				// A trailing '&' adds one more empty pair, e.g. "a=1&" yields ("a","1") and
				// (null,"").
				if ((i == (length - 1)) && (query[i] == '&'))
				{
					Add(null, string.Empty);
				}
			}
		}

		public bool ContainsKey(string key)
		{
			return this.Any(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase));
		}

		public string[] GetValues(string key)
		{
			return this.Where(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase)).Select(x => x.Value).ToArray();
		}

		public void Remove(string key)
		{
			RemoveAll(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase));
		}

		public override string ToString()
		{
			return ToString(true);
		}
		public virtual string ToString(bool urlencoded)
		{
			return ToString(urlencoded, null);
		}

		/// <summary>
		/// A pair with a null key is written as the bare value, and an empty value is written as
		/// "key="; pairs whose keys are in excludeKeys are skipped.
		/// </summary>
		public virtual string ToString(bool urlencoded, IDictionary excludeKeys)
		{
			if (Count == 0)
			{
				return string.Empty;
			}
			StringBuilder builder = new StringBuilder();
			foreach (HttpValue pair in this)
			{
				string key = pair.Key;
				if ((excludeKeys == null) || !excludeKeys.Contains(key))
				{
					string value = pair.Value;
					if (urlencoded && key != null)
					{
						key = System.Uri.EscapeDataString(key);
					}
					if (builder.Length > 0)
					{
						builder.Append('&');
					}
					builder.Append((key != null) ? (key + "=") : string.Empty);
					if (!string.IsNullOrEmpty(value))
					{
						if (urlencoded)
						{
							value = System.Uri.EscapeDataString(value);
						}
						builder.Append(value);
					}
				}
			}
			return builder.ToString();
		}
	}
}
