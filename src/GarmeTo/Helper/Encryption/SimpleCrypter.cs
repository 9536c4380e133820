/*
 * Provides string helpers for bcrypt hashing, AES encryption to and from Base64, removal of
 * unprintable characters, and XML text escaping. EncryptIt strips the input before encrypting, and
 * DecryptIt strips its result after decrypting. Every method is static and builds its own objects,
 * so no state is shared between calls.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Security.Cryptography;
using System.Xml;

namespace GarmeTo.Helper.Encryption
{
    public static class SimpleCrypter
    {

        /// <summary>
        /// Builds a bcrypt salt string as "$2a$", the cost written with at least two digits, "$",
        /// then the salt; complexity 4 gives "$2a$04$" and 12 gives "$2a$12$".
        /// </summary>
        public static string SimpleBcryptHash(string tobehashed, int complexity = 4, string salt = "SaltPlaceholder0000000")
        {
            string prefix = complexity < 10 ? "$2a$0" : "$2a$";

            prefix += complexity + "$";

            string bcryptSalt = prefix + salt;

            return BCrypt.Net.BCrypt.HashPassword(tobehashed, bcryptSalt);
        }

        /// <summary>
        /// Text is stripped before encrypting, so a round trip returns the stripped text rather
        /// than the original.
        /// </summary>
        public static string EncryptIt(string s, string keyStr, string ivStr)
        {
            // replace strange characters
            s = StripStrangeCharacters(s);

            string encryptedString;

            RijndaelManaged algorithm = new RijndaelManaged();
            algorithm.Mode = CipherMode.ECB;
            algorithm.Padding = PaddingMode.Zeros;

            // keyStr = 32 bytes
            // ivStr = 16 bytes

            using (MemoryStream ms = new MemoryStream())
            {
                // Key and IV are the UTF-8 bytes of the strings, so non-ASCII characters add bytes
                // and change the key length.
                using (ICryptoTransform encrypter = algorithm.CreateEncryptor(Encoding.UTF8.GetBytes(keyStr), Encoding.UTF8.GetBytes(ivStr)))
                {
                    using (CryptoStream cs = new CryptoStream(ms, encrypter, CryptoStreamMode.Write))
                    {
                        using (StreamWriter sw = new StreamWriter(cs))
                        {
                            sw.Write(s);
                        }
                    }
                }
                // Read only after the CryptoStream is disposed, since disposing writes the final
                // padded block; MemoryStream.ToArray still works on a closed stream.
                encryptedString = Convert.ToBase64String(ms.ToArray());
            }

            algorithm.Clear();
            return encryptedString;
        }

        public static string DecryptIt(string s, string keyStr, string ivStr)
        {
            string decryptedString;

            RijndaelManaged algorithm = new RijndaelManaged();
            algorithm.Mode = CipherMode.ECB;
            algorithm.Padding = PaddingMode.Zeros;

            // keyStr = 32 bytes
            // ivStr = 16 bytes

            using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(s)))
            {
                // Uses the same UTF-8 key and IV conversion as EncryptIt, so both strings must
                // match the ones used to encrypt.
                using (ICryptoTransform decrypter = algorithm.CreateDecryptor(Encoding.UTF8.GetBytes(keyStr), Encoding.UTF8.GetBytes(ivStr)))
                {
                    using (CryptoStream cs = new CryptoStream(ms, decrypter, CryptoStreamMode.Read))
                    {
                        using (StreamReader sr = new StreamReader(cs))
                        {
                            decryptedString = sr.ReadToEnd();
                        }
                    }
                }
            }

            algorithm.Clear();
            // replace strange characters
            decryptedString = StripStrangeCharacters(decryptedString);
            // Zero padding is not removed when decrypting, so the text ends in NUL characters; the
            // strip above drops them as control characters.
            return decryptedString;
        }

        public static string StripStrangeCharacters(string s)
        {
            StringBuilder sb = new StringBuilder();
            // Works one char at a time, so each half of a surrogate pair fails every test and
            // characters outside the Basic Multilingual Plane are dropped; tab is kept as
            // whitespace.
            foreach (char c in s)
            {
                if (Char.IsLetterOrDigit(c) ||
                    Char.IsPunctuation(c) ||
                    Char.IsSeparator(c) ||
                    Char.IsWhiteSpace(c) ||
                    (Char.IsSymbol(c) && !(Char.IsControl(c))))
                {
                    sb.Append(c);
                }
                else
                {
                    // It's a Control character, Surrogate character,
                    // Format character, Private Use character,
                    // Unicode Noncharacter, Other character,
                    // or a symbol that is a control character.
                }
            }
            return sb.ToString();
        }

        public static string XmlEscape(string unescaped)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("root");
            node.InnerText = unescaped;
            // Setting InnerText and reading InnerXml escapes markup characters, so "a<b&c" becomes
            // "a&lt;b&amp;c".
            return node.InnerXml;
        }

        public static string XmlUnescape(string escaped)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("root");
            // The input is parsed as XML, so malformed text such as "a<b" throws XmlException, and
            // child elements contribute only their text.
            node.InnerXml = escaped;
            return node.InnerText;
        }

    }
}
