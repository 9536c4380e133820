/*
 * Decodes Base64 text to bytes and reads them as UTF-8. Input that is not valid Base64 makes
 * Convert throw FormatException.
 */
using System;
using System.Text;

namespace AbCommons.Helper
{
    public static class StringHelper
    {
        public static string Base64Decode(string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }
    }
}
