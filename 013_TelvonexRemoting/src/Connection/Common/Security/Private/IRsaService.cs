/*
 * Asymmetric key operations: creating key pairs, reading a public key from a string or from an
 * AsymmetricAlgorithm, encrypting to a public key and decrypting with a key pair.
 */
using System.Security.Cryptography;

namespace Telvonex.Remoting.Connection.Common.Security.Private
{
	internal interface IRsaService
	{
		PublicPrivateKeyPair CreatePublicPrivateKeyPair();
		PublicKey DeserializePublicKey(string serializedPublicKey);

		byte[] Encrypt(byte[] dataToEncrypt, PublicKey publicKey);

		byte[] Decrypt(byte[] dataToDecrypt, PublicPrivateKeyPair privateKey);

		PublicPrivateKeyPair GetPublicPrivateKeyPair(AsymmetricAlgorithm asymmetricAlgorithm);
		PublicKey GetPublicKey(AsymmetricAlgorithm asymmetricAlgorithm);
	}
}
