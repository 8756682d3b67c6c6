using System.IO;
using System.Security.Cryptography;

namespace Telvonex.Remoting.Connection.Common.Security.Private
{
    /// <summary>
    /// Encapsulates an AES encryption service.
    /// </summary>
    internal class AesEncryptionService : IAesEncryptionService
    {
        /// <summary>
        /// Gets a buffer containing cryptographically strong bytes.
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public byte[] GenerateRandomNumber(int length)
        {
            // A new generator is made per call. A length of 0 gives an empty array, and a negative
            // length throws OverflowException.
            using (var randomNumberGenerator = new RNGCryptoServiceProvider())
            {
                var randomNumber = new byte[length];
                randomNumberGenerator.GetBytes(randomNumber);
                return randomNumber;
            }
        }

        /// <summary>
        /// Encrypts <see cref="dataToEncrypt"/> using <see cref="key"/> and nonce <see cref="nonce"/>, returning a byte array containing the encrypted data.
        /// </summary>
        /// <param name="dataToEncrypt"></param>
        /// <param name="key"></param>
        /// <param name="nonce"></param>
        /// <returns></returns>
        public byte[] Encrypt(byte[] dataToEncrypt, byte[] key, byte[] nonce)
        {
            using (var aes = new AesCryptoServiceProvider())
            {
                // CBC with PKCS7 always adds padding, so the output is the next multiple of 16
                // bytes: 20 bytes become 32, and 16 bytes also become 32.
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;

                // The key must be 16, 24 or 32 bytes and the nonce 16 bytes, or these setters
                // throw CryptographicException.
                aes.Key = key;
                aes.IV = nonce;

                using (var memoryStream = new MemoryStream())
                {
                    using (var encrypt = new CryptoStream(memoryStream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        encrypt.Write(dataToEncrypt, 0, dataToEncrypt.Length);
                        // Without FlushFinalBlock the padded last block would be missing from the
                        // stream read on the next line.
                        encrypt.FlushFinalBlock();
                        return memoryStream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Decrypts <see cref="dataToDecrypt"/> using <see cref="key"/> and nonce <see cref="nonce"/>, returning a byte array containing the decrypted data.
        /// </summary>
        /// <param name="dataToDecrypt"></param>
        /// <param name="key"></param>
        /// <param name="nonce"></param>
        /// <returns></returns>
        public byte[] Decrypt(byte[] dataToDecrypt, byte[] key, byte[] nonce)
        {
            using (var aes = new AesCryptoServiceProvider())
            {
                // Mode, padding, key and nonce must equal those used by Encrypt. A mismatch
                // usually surfaces as a padding CryptographicException at FlushFinalBlock.
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;

                aes.Key = key;
                aes.IV = nonce;

                using (var memoryStream = new MemoryStream())
                {
                    using (var encrypt = new CryptoStream(memoryStream, aes.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        encrypt.Write(dataToDecrypt, 0, dataToDecrypt.Length);
                        encrypt.FlushFinalBlock();
                        return memoryStream.ToArray();
                    }
                }
            }
        }
    }
}
