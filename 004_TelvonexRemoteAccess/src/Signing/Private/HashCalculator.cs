/*
 * Computes an HMAC-SHA1 of ASCII text, keyed with a shared secret fetched once in the constructor,
 * and returns the digest as lowercase hex. One HMAC instance is reused for every call, so
 * ComputeHash takes a lock around the hashing.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Telvonex.RemoteAccess.Proxy;

namespace Telvonex.RemoteAccess.Signing.Private
{
    internal class HashCalculator : IHashCalculator
    {
        private const string LowercaseHexadecimalWithAtLeastTwoDigits = "x2";
        private readonly HashAlgorithm hashAlgorithm;

        private readonly object lockObject = new object();

        public HashCalculator(ISharedSecretService sharedSecretService)
        {
            var sharedSecret = sharedSecretService.GetSecret();
            hashAlgorithm = GetSecurityAlgorithm(sharedSecret);
        }

        public string ComputeHash(string data)
        {
            // Encoding.ASCII replaces any non-ASCII character with '?', so inputs that differ only
            // in such characters hash the same.
            var bytesToCalculateHashFor = Encoding.ASCII.GetBytes(data);
            byte[] hashBytes;
            lock (lockObject)
            {
                hashBytes = hashAlgorithm.ComputeHash(bytesToCalculateHashFor);
            }

            return ConvertToHexadecimalString(hashBytes);
        }

        /// <summary>
        /// Each byte becomes exactly two digits, e.g. 0x0A gives "0a", so a 20-byte SHA-1 digest
        /// yields 40 characters.
        /// </summary>
        private static string ConvertToHexadecimalString(IEnumerable<byte> hashBytes)
        {
            return string.Join(string.Empty,
                hashBytes.Select(b => b.ToString(LowercaseHexadecimalWithAtLeastTwoDigits, CultureInfo.InvariantCulture)));
        }

        private static HashAlgorithm GetSecurityAlgorithm(SharedSecret secret)
        {
            // If setting the key throws, the finally block disposes the partly built instance; on
            // success hmac is cleared first, so the returned object is left undisposed and kept by
            // this class.
            HMACSHA1 hmac = null;
            try
            {
                hmac = new HMACSHA1();
                hmac.Key = secret.GetBytes();
                var r = hmac;
                hmac = null;
                return r;
            }
            finally
            {
                hmac?.Dispose();
            }
        }
    }
}
