/*
 * Turns a string into a 32-character lowercase hexadecimal MD5 digest of its UTF-8 bytes, used as
 * the check hash for saved values; null or empty input returns an empty string.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace net.branovia.miner.Helpers
{
    public static class HashHelper
    {
        private static MD5CryptoServiceProvider _md5;

        public static string GetHash(string stringForHash)
        {
            if (_md5 == null)
                _md5 = new MD5CryptoServiceProvider();

            if (!string.IsNullOrEmpty(stringForHash))
            {
                var encoding = new UTF8Encoding();
                var bytes = encoding.GetBytes(stringForHash);
                var hash = _md5.ComputeHash(bytes);
                // Each byte becomes two hex digits, e.g. 10 becomes "0a", so sixteen bytes always
                // give 32 characters.
                var value = hash.Aggregate(string.Empty, (current, t) => current + Convert.ToString(t, 16).PadLeft(2, '0'));
                return value.PadLeft(32, '0');
            }

            return string.Empty;
        }
    }
}
