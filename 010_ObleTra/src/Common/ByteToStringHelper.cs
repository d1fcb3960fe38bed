/*
 * Decodes a byte array as UTF-8 and returns that text only when its lowercased form contains one
 * of two configured markers; otherwise it returns the original bytes.
 */
using System;

namespace ObleTra.Common
{
  public class ByteToStringHelper
  {
    /// <summary>
    /// 把byte数组转成string
    /// </summary>
    public static object ByteToString(byte[] byteData)
    {
      object content = null;

      // Null input returns null.
      if (byteData != null)
      {
        try
        {
          String enconding = System.Text.Encoding.UTF8.GetString(byteData);

          

            // Whitespace-only text counts as non-text, so the raw bytes are returned.
            if (string.IsNullOrWhiteSpace(enconding))
            {
              content = byteData;
            }
            else if ((enconding.ToLower().Contains(ConfigurationHelper.ZenrarenScsyndataLibConst.headstr)
                        || enconding.ToLower().Contains(ConfigurationHelper.ZenrarenScsyndataLibConst.headblankstr)))
            {
              content = enconding;
            }
            else
            {
              content = byteData;
            }
        }
        catch
        {
          // Any decoding error falls back to the raw bytes.
          content = byteData;
        }
      }
      return content;
    }
  }
}
