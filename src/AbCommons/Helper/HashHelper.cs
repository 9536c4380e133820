/*
 * Returns the MD5 digest of the text's UTF-8 bytes as 32 lowercase hex digits, two for each byte
 * through the x2 format.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace AbCommons.Helper
{
    public static class HashHelper
    {
        public static string CreateMd5HexString(string text)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
        }
    }
}
