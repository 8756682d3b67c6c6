/*
 * Symmetric encryption over raw byte arrays with a caller-supplied key and nonce, plus random byte
 * generation.
 */
namespace Telvonex.Remoting.Connection.Common.Security.Private
{
	internal interface IAesEncryptionService
	{
		byte[] GenerateRandomNumber(int length);

		byte[] Encrypt(byte[] dataToEncrypt, byte[] key, byte[] nonce);
		byte[] Decrypt(byte[] dataToDecrypt, byte[] key, byte[] nonce);
	}
}
