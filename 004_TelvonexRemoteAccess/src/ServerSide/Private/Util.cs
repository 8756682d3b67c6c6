/*
 * Builds HMAC-SHA1 signers and signatures for the server. The signer's key is itself an HMAC-SHA1
 * of the salt, keyed with the bytes of a hex string. CreateHashedServerSigner therefore makes the
 * signer once, and CreateServerSignature can reuse it for any number of texts.
 */
namespace Telvonex.RemoteAccess.ServerSide.Private
{
    using System;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using Telvonex.Web.Cryptography;

    internal static class Util
    {
        public static byte[] CreateServerSignature(HMACSHA1 signObj, string text)
        {
            var encoding = new UTF8Encoding();
            var messageBytes = encoding.GetBytes(text);
            // The result is a 20-byte HMAC-SHA1 of the text's UTF-8 bytes.
            return signObj.ComputeHash(messageBytes);
        }

        public static HMACSHA1 CreateHashedServerSigner(string cameraNsKey, Salt salt)
        {
            return new HMACSHA1(GenerateHashedKey(cameraNsKey, salt.Value));
        }

        private static byte[] GenerateHashedKey(string key, string salt)
        {
            // Parses the key as hex, two characters per byte: "0aff" gives 0x0A, 0xFF. An
            // odd-length key makes the final Substring throw.
            var k = Enumerable.Range(0, key.Length).Where(x => x % 2 == 0).Select(x => Convert.ToByte(key.Substring(x, 2), 16)).ToArray();
            using (var hmac = new HMACSHA1 { Key = k })
            {
                // The 20-byte hash of the salt becomes the signer's key.
                return hmac.ComputeHash(Encoding.UTF8.GetBytes(salt));
            }
        }
    }
}
