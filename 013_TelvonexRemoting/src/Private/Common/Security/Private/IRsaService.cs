/*
 * Asymmetric key operations. It creates key pairs, parses a serialized public key, encrypts with a
 * public key and decrypts with a full key pair. It can also extract a key pair or a public key
 * from an AsymmetricAlgorithm.
 */
using System.Security.Cryptography;

namespace Telvonex.Remoting.Private.Common.Security.Private
{
    interface IRsaService
    {
        PublicPrivateKeyPair CreatePublicPrivateKeyPair();
        PublicKey DeserializePublicKey(string serializedPublicKey);
        byte[] Encrypt(byte[] dataToEncrypt, PublicKey publicKey);
        byte[] Decrypt(byte[] dataToDecrypt, PublicPrivateKeyPair privateKey);
        PublicPrivateKeyPair GetPublicPrivateKeyPair(AsymmetricAlgorithm asymmetricAlgorithm);
        PublicKey GetPublicKey(AsymmetricAlgorithm asymmetricAlgorithm);
    }
}
