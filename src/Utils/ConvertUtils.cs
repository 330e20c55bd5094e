/*
 * Converts between text and Base64 or raw bytes using ISO-8859-1, which maps each character from 0
 * to 255 to one byte. Decoding an encodeBase64 result restores the string when all its characters
 * are in that range.
 */
using System;
using System.Text;

namespace JalnoLia.Utils
{
    class ConvertUtils
    {
        public static String decodeBase64(String encodedString)
        {
            // Convert.FromBase64String throws FormatException on malformed input.
            return Encoding.GetEncoding("ISO-8859-1").GetString(Convert.FromBase64String(encodedString));
        }

        public static String encodeBase64(String plainString)
        {
            var plainBytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(plainString);
            return Convert.ToBase64String(plainBytes);
        }

        public static byte[] stringToByte(String cadena)
        {
            return Encoding.GetEncoding("ISO-8859-1").GetBytes(cadena);
        }
    }
}
