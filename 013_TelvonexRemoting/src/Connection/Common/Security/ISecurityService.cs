/*
 * Contract for certificate and key handling: it supplies X509 certificates, derives a public key
 * or a public/private key pair from a certificate, converts certificates, public keys and session
 * keys to strings and back, and encrypts with either a session key or a public key.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Remoting.Connection.Common.Security
{
	internal interface ISecurityService
	{
		X509Certificate2 GetRemotingSelfSignCertificate();
		X509Certificate2 GetRemotingSelfSignClientCertificate();
		X509Certificate2 GetPublicCertificate(X509Certificate2 certificate);
		X509Certificate2 CreateSelfSignCertificate();

		PublicPrivateKeyPair GetPublicPrivateKeyPair(X509Certificate2 certificate);
		PublicKey GetPublicKey(X509Certificate2 certificate);

		string SerializePublicCertificate(X509Certificate2 certificate);
		X509Certificate2 DeserializePublicCertificate(string serializedCertificate);

		PublicPrivateKeyPair CreatePublicPrivateKeyPair();

		SessionKey CreateSessionKey();

		/// <summary>
		/// The two directions take different key types: a PublicKey to serialize a session key, a
		/// PublicPrivateKeyPair to deserialize it.
		/// </summary>
		string SerializeSessionKey(SessionKey sessionKey, PublicKey publicKey);
		SessionKey DeserializeSessionKey(String serializedSessionKey, PublicPrivateKeyPair key);

		PublicKey DeserializePublicKey(string serializedPublicKey);

		byte[] Encrypt(byte[] dataToEncrypt, SessionKey sessionKey);
		byte[] Encrypt(byte[] dataToEncrypt, PublicKey publicKey);

		/// <summary>
		/// Decrypt accepts only a SessionKey; there is no public-key counterpart to the second
		/// Encrypt overload.
		/// </summary>
		byte[] Decrypt(byte[] dataToDecrypt, SessionKey sessionKey);

		X509Certificate2 GetStoredAdminRemotingSelfSignCertificate();
	}
}
