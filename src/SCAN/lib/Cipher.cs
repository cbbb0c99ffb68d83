/*
 * Computes a SHA-1 digest of the given bytes and returns it as text. Each of the 20 digest bytes
 * is formatted with stringFormat and the pieces are joined in order.
 */
using System.Security.Cryptography;
using System.Text;

namespace SCAN.lib
{
    class Cipher
    {
        public static string Hash(byte[] bytes, string stringFormat)
        {
            using (SHA1Managed sha1 = new SHA1Managed())
            {
                var hash = sha1.ComputeHash(bytes);
                // The capacity assumes two characters per byte, as with format "x2", which yields
                // a 40-character lowercase hex string.
                var sb = new StringBuilder(hash.Length * 2);

                foreach (var b in hash)
                {
                    sb.Append(b.ToString(stringFormat));
                }

                return sb.ToString();
            }
        }
    }

}
