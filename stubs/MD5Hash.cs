// Stand-in for the maker's Landeno.Security.Cryptography.MD5Hash (not to be had): MD5 checksums as hex strings.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Landeno.Security.Cryptography
{
    /// <summary>
    /// MD5 checksums.
    /// </summary>
    public static class MD5Hash
    {
        /// <summary>
        /// Checksum of the text's UTF-8 bytes.
        /// </summary>
        public static string ComputeHash(string text)
        {
            return ComputeHash(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// Checksum of the bytes.
        /// </summary>
        public static string ComputeHash(byte[] data)
        {
            using (MD5 md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(data));
            }
        }

        /// <summary>
        /// Checksum of the file.
        /// </summary>
        public static string ComputeFileHash(string fileName)
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream stream = File.OpenRead(fileName))
            {
                return ToHex(md5.ComputeHash(stream));
            }
        }

        /// <summary>
        /// True when both checksums are the same.
        /// </summary>
        public static bool Compare(string firstHash, string secondHash, bool ignoreCase)
        {
            return string.Compare(firstHash, secondHash, ignoreCase) == 0;
        }

        private static string ToHex(byte[] hash)
        {
            return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
        }
    }
}
