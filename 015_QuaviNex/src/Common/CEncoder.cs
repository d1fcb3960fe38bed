using System;
using System.Text;

namespace QuaviNex.Common
{
    /// <summary>
    /// The reversible encoding of the values the program keeps in its INI and config files
    /// (database host and port, paths, the dongle text). Encode turns UTF-8 text into hex digits
    /// of the bytes mixed with a rolling key, so an encoded text can stand as an INI key or value
    /// (no '=', ';' or brackets); Decode turns that back. Decode of text that is not an encoded
    /// value gives an empty string.
    /// </summary>
    public static class CEncoder
    {
        private static readonly byte[] m_key = Encoding.ASCII.GetBytes("QuaviNex.Common.CEncoder");

        public static string Encode(string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                return "";
            }
            byte[] data = Encoding.UTF8.GetBytes(source);
            Mix(data);
            StringBuilder hex = new StringBuilder(data.Length * 2);
            foreach (byte b in data)
            {
                hex.Append(b.ToString("X2"));
            }
            return hex.ToString();
        }

        public static string Decode(string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                return "";
            }
            string text = source.Trim();
            if (text.Length % 2 != 0)
            {
                return "";
            }
            byte[] data = new byte[text.Length / 2];
            for (int i = 0; i < data.Length; i++)
            {
                if (!byte.TryParse(text.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber, null, out data[i]))
                {
                    return "";
                }
            }
            Mix(data);
            return Encoding.UTF8.GetString(data);
        }

        /// <summary>
        /// XOR with the key, shifted by position, so the same step both encodes and decodes.
        /// </summary>
        private static void Mix(byte[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] ^= (byte)(m_key[i % m_key.Length] + i / m_key.Length);
            }
        }
    }
}
