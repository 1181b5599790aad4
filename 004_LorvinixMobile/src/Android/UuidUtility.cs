/*
 * Parses UUIDs from text in either the hyphenated or the bare 32-character form, and stores them
 * as plain text files. The "Try" variants turn failures into a null result, logging a warning for
 * file errors.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Java.Util;
using Libronix.Utility;
using Libronix.Utility.Logging;

namespace Lorvinix.Mobile.Android
{
  public sealed class UuidUtility
  {
    private static readonly Logger Log = LogManager.GetLogger(typeof(UuidUtility).Name);

    /// <summary>
    /// Returns null instead of throwing. A wrong length raises ArgumentException, null input fails
    /// on uuid.Length with NullReferenceException, and non-hex text fails inside UUID.FromString.
    /// </summary>
    public static UUID TryParseUuid(string uuid)
    {
      UUID result = null;
      try
      {
        result = ParseUuid(uuid);
      }
      catch (ArgumentException)
      {
      }
      catch (Java.Lang.RuntimeException)
      {
        // UUID.FromString throws Java's IllegalArgumentException for text that is not hex.
      }
      catch (NullReferenceException)
      {
      }
      return result;
    }

    public static UUID ParseUuid(string uuid)
    {
      // 36 characters is assumed to be the canonical 8-4-4-4-12 form with hyphens, and it is
      // handed straight to Java.
      if (uuid.Length == 36)
      {
        return UUID.FromString(uuid);
      }
      else if (uuid.Length != 32)
      {
        throw new ArgumentException("uuid has an unexpected number of characters");
      }

      // Inserts hyphens into a 32-character string by group sizes 8, 4, 4, 4 and 12. Character
      // counts are checked, but whether they are hex digits is not.
      var uuidString = new StringBuilder();
      uuidString.Append(uuid.Substring(0, 8));
      uuidString.Append("-");
      uuidString.Append(uuid.Substring(8, 4));
      uuidString.Append("-");
      uuidString.Append(uuid.Substring(12, 4));
      uuidString.Append("-");
      uuidString.Append(uuid.Substring(16, 4));
      uuidString.Append("-");
      uuidString.Append(uuid.Substring(20, 12));

      return UUID.FromString(uuidString.ToString());
    }

    public static bool WriteToFile(string filePath, string uuidString)
    {
      try
      {
        File.WriteAllText(filePath, uuidString);
      }
      catch (Exception ex)
      {
        Log.Warn("Failed to write uuid to file {0}: {1}", filePath, ex);
        return false;
      }
      return true;
    }

    /// <summary>
    /// The file must contain exactly the UUID text, because any extra whitespace changes the length
    /// and makes parsing return null.
    /// </summary>
    public static UUID TryReadFromFile(string filePath)
    {
      string uuidString;
      try
      {
        uuidString = File.ReadAllText(filePath);
      }
      catch (Exception ex)
      {
        Log.Warn("Failed to read uuid from file {0}: {1}", filePath, ex);
        return null;
      }
      return TryParseUuid(uuidString);
    }
  }
}
