using System.Linq;
using System;
using Android.Text;
using Java.Lang;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Lorvinix.Mobile.Android
{
  public static class StringUtility
  {
    /// <summary>
    /// This function generates a SpanableStringBuilder from a format string and a variable number of replacement SpannableStrings.
    /// Example: FormatSpans("{0}pie", replacedStringWithEmbeddedSpans)
    /// you could pass in all substitution strings at once as such
    /// FormatSpans("{0}pie{1}pie da{2}pie", replacedStringWithEmbeddedSpans, replacedStringWithEmbeddedSpans, replacedStringWithEmbeddedSpans)
    /// </summary>
    public static SpannableStringBuilder FormatSpans(this string format, params SpannableString[] strings)
    {
      if (format == null)
      {
        throw new ArgumentNullException("format");
      }
      if (strings == null)
      {
        throw new ArgumentNullException("strings");
      }
      if (strings.Length == 0)
      {
        throw new ArgumentException("The number of spans cannot be zero.");
      }
      // Matches placeholders such as {0}; any digits between braces count, with no escaping.
      var pattern = new Regex(@"{\d+}");
      var matches = pattern.Matches(format).OfType<Match>().Where(x => x.Success).ToList();
      // Counts distinct placeholders, so "{0}a{0}" needs exactly one string, which is then
      // appended twice.
      if (matches.GroupBy(x => x.Value).Count() != strings.Length)
      {
        throw new ArgumentException("The number of replacement strings does not match the number of string placeholders.");
      }
      // At least one string is required and the counts must match, so there is always a match and
      // the trailing text is appended inside the loop.
      var result = new SpannableStringBuilder();
      var index = 0;
      foreach (Match match in matches)
      {
        var formatIndex = Int32.Parse((match.Value).Substring(1, match.Value.Length - 2), CultureInfo.InvariantCulture.NumberFormat);
        // The count check alone is not enough: "{0}{2}" with two strings passes it but throws
        // here.
        if (formatIndex > (strings.Length - 1))
        {
          throw new ArgumentException("Invalid placeholder index: " + formatIndex);
        }
        if (index < match.Index)
        {
          // Append takes start and end positions, not a length.
          result.Append(format, index, match.Index); // Adds any normal format text before placeholders
        }
        result.Append(strings[formatIndex]);
        index = match.Index + match.Length;
        if ((match == matches[matches.Count - 1]) && (index < format.Length))
        {
          result.Append(format, index, format.Length); // Adds any remaining normal format text after all placeholders were processed
        }
      }
      return result;
    }
  }
}
