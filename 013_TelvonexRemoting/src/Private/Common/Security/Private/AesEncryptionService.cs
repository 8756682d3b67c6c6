using System.IO;
using System.Security.Cryptography;

namespace Telvonex.Remoting.Private.Common.Security.Private
{
    /// <summary>
    /// Aes cryptography service implementation.
    /// </summary>
    internal class AesEncryptionService : IAesEncryptionService
    {
        /// <summary>
        /// Generates a random number
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public byte[] GenerateRandomNumber(int length)
        {
            // Fills a fresh buffer of exactly length bytes from the cryptographic generator.
            // Length 0 gives an empty array, and a negative length throws.
            using (var rng = new RNGCryptoServiceProvider())
            {
                var random = new byte[length];
                rng.GetBytes(random);
                return random;
            }
        }

        /// <summary>
        /// Attempts to encrypt the data in dataToEncrypt using the Aes algorithm. This will normally
        /// be used to encrypt session key itself.
        /// </summary>
        /// <param name="dataToEncrypt">Data to encrypt</param>
        /// <param name="key">Crypto key</param>
        /// <param name="nonce">nonce to use for our cbc mode</param>
        /// <returns>Encrypted data</returns>
        public byte[] Encrypt(byte[] dataToEncrypt, byte[] key, byte[] nonce)
        {
            using (var aesAlg = new AesCryptoServiceProvider())
            {
                aesAlg.Mode = CipherMode.CBC;
                aesAlg.Padding = PaddingMode.PKCS7;
                // The key must be 16, 24 or 32 bytes and the nonce 16 bytes, the AES block size;
                // other sizes make the setters throw.
                aesAlg.Key = key;
                aesAlg.IV = nonce;

                using (var msEncrypt = new MemoryStream())
                {
                    var csEncrypt = new CryptoStream(msEncrypt, aesAlg.CreateEncryptor(), CryptoStreamMode.Write);
                    csEncrypt.Write(dataToEncrypt, 0, dataToEncrypt.Length);
                    // FlushFinalBlock writes the last PKCS7-padded block, so the output must be
                    // read after it. Output length rounds up to the next multiple of 16, e.g. 32
                    // bytes in give 48 bytes out.
                    csEncrypt.FlushFinalBlock();
                    return msEncrypt.ToArray();
                }
            }
        }

        /// <summary>
        /// Attempts to decrypt the data in dataToDecrypt using the Aes algorithm. This will normally
        /// be used to encrypt session key itself.
        /// </summary>
        /// <param name="dataToDecrypt">the data to decrypt</param>
        /// <param name="key">crypto key to use</param>
        /// <param name="nonce">nonce to use for cbc mode</param>
        /// <returns>Decrypted data</returns>
        public byte[] Decrypt(byte[] dataToDecrypt, byte[] key, byte[] nonce)
        {
            using (var aesAlg = new AesCryptoServiceProvider())
            {
                aesAlg.Mode = CipherMode.CBC;
                aesAlg.Padding = PaddingMode.PKCS7;
                aesAlg.Key = key;
                aesAlg.IV = nonce;

                using (var msEncrypt = new MemoryStream())
                {
                    // This needs the same key and nonce that Encrypt used. With a wrong key or
                    // altered data, FlushFinalBlock may throw CryptographicException on invalid
                    // padding.
                    var csEncrypt = new CryptoStream(msEncrypt, aesAlg.CreateDecryptor(), CryptoStreamMode.Write);
                    csEncrypt.Write(dataToDecrypt, 0, dataToDecrypt.Length);
                    csEncrypt.FlushFinalBlock();
                    return msEncrypt.ToArray();
                }
            }
        }
    }
}
