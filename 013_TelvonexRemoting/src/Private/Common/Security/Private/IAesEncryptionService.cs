/*
 * Symmetric primitives: random bytes of a given length, plus encrypt and decrypt that take raw key
 * and nonce bytes.
 */
namespace Telvonex.Remoting.Private.Common.Security.Private
{
    interface IAesEncryptionService
    {
        byte[] GenerateRandomNumber(int length);
        byte[] Encrypt(byte[] dataToEncrypt, byte[] key, byte[] nonce);
        byte[] Decrypt(byte[] dataToDecrypt, byte[] key, byte[] nonce);
    }
}
