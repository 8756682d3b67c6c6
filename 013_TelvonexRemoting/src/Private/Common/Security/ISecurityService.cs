/*
 * Front for the cryptography used by remoting. It handles self-signed and public certificates,
 * public/private key pairs and public keys, and the string forms of certificates and keys. It also
 * creates symmetric session keys and encrypts and decrypts data.
 */
using Telvonex.Remoting.Exceptions;
using Telvonex.Remoting.Private.Common.Security.Private;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Remoting.Private.Common.Security
{
    interface ISecurityService
    {
        X509Certificate2 GetRemotingSelfSignCertificate();
        X509Certificate2 GetPublicCertificate(X509Certificate2 certificate);
        X509Certificate2 CreateSelfSignCertificate();

         PublicPrivateKeyPair  CreatePublicPrivateKeyPair();
         PublicPrivateKeyPair GetPublicPrivateKeyPair(X509Certificate2 certificate);

         PublicKey GetPublicKey(X509Certificate2 certificate);

        string SerializePublicCertificate(X509Certificate2 certificate);
         X509Certificate2 DeserializePublicCertificate(string serializedCertificate);
        
        SessionKey CreateSessionKey();
        /// <summary>
        /// The two directions take different key material: serializing needs only a PublicKey,
        /// while deserializing needs a full PublicPrivateKeyPair.
        /// </summary>
        string SerializeSessionKey(SessionKey sessionKey, PublicKey publicKey);
        SessionKey DeserializeSessionKey(string serializedSessionKey, PublicPrivateKeyPair key);
        PublicKey DeserializePublicKey(string serializedPublicKey);

        /// <summary>
        /// Data can be encrypted with either a session key or a public key, but decryption is
        /// declared only for a session key.
        /// </summary>
        byte[] Encrypt(byte[] dataToEncrypt, SessionKey sessionKey);
        byte[] Encrypt(byte[] dataToEncrypt, PublicKey publicKey);

        byte[] Decrypt(byte[] dataToDecrypt, SessionKey sessionKey);
    }
}
