// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Libronix.Utility
{
	public static class UriUtility
	{
		/// <summary>
		/// Builds a URI from a pattern such as "https://x.example/items/{id}": each named value fills the
		/// placeholder of the same name; the values left over go to the query string in their order, and
		/// null values are left out. The parameters are an object whose properties name the values, or an
		/// array of alternating names and values.
		/// </summary>
		public static Uri FromPattern(string uriPattern, object parameters)
		{
			if (parameters is IEnumerable<KeyValuePair<string, object>> pairs)
				return FromPattern(uriPattern, pairs);
			if (parameters is IList list)
				return FromPattern(uriPattern, Enumerable.Range(0, list.Count / 2).Select(i => new KeyValuePair<string, object>((string) list[i * 2], list[i * 2 + 1])));
			return FromPattern(uriPattern, parameters == null ? Enumerable.Empty<KeyValuePair<string, object>>() :
				parameters.GetType().GetProperties().Select(x => new KeyValuePair<string, object>(x.Name, x.GetValue(parameters))));
		}

		public static Uri FromPattern(string uriPattern, IEnumerable<KeyValuePair<string, object>> parameters)
		{
			var uri = new StringBuilder(uriPattern);
			var query = new StringBuilder();
			foreach (var parameter in parameters)
			{
				var placeholder = "{" + parameter.Key + "}";
				if (uriPattern.Contains(placeholder))
				{
					if (parameter.Value == null)
						throw new ArgumentException("No value for " + placeholder + ".", nameof(parameters));
					uri.Replace(placeholder, Uri.EscapeDataString(ToString(parameter.Value)));
				}
				else if (parameter.Value != null)
				{
					query.Append(query.Length == 0 ? "" : "&").Append(Uri.EscapeDataString(parameter.Key)).Append('=').Append(Uri.EscapeDataString(ToString(parameter.Value)));
				}
			}

			var result = uri.ToString();
			if (result.IndexOf('{') >= 0)
				throw new ArgumentException("No value for a placeholder of " + uriPattern + ".", nameof(parameters));
			if (query.Length != 0)
				result += (result.Contains('?') ? "&" : "?") + query;
			return new Uri(result, UriKind.Absolute);
		}

		private static string ToString(object value)
		{
			if (value is bool b)
				return b ? "true" : "false";
			return value is IFormattable formattable ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
		}
	}
}
