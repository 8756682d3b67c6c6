using Telvonex.Remoting.Common;
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Remoting.Private.Common.Security.Private
{
    /// <summary>
    /// Security service implementation that can generate key-pairs, encrypt and decrypt raw data of a session.
    /// </summary>
    internal class SecurityService : ISecurityService
    {
        private const int SessionKeySize = 32;
        private const int NonceSize = 16;

        private readonly IRsaService rsaService;
        private readonly IAesEncryptionService aesService;
        private readonly ICertificateService certificateService;

        /// <summary>
        /// Constructor
        /// </summary>
        public SecurityService(IRsaService rsaService, IAesEncryptionService aesService, ICertificateService certificateService)
        {
            this.rsaService = rsaService;
            this.aesService = aesService;
            this.certificateService = certificateService;
        }

        /// <summary>
        /// Serializes the given certificate into a base64 string.
        /// </summary>
        public string SerializePublicCertificate(X509Certificate2 certificate)
        {
            return Convert.ToBase64String(certificate.Export(X509ContentType.Cert));
        }

        /// <summary>
        /// De-serializes the base64 string to a <see cref="X509Certificate2"/>.
        /// </summary>
        public X509Certificate2 DeserializePublicCertificate(string serializedCertificate)
        {
            return new X509Certificate2(Convert.FromBase64String(serializedCertificate));
        }

        /// <summary>
        /// Creates a public key - private key pair that are managed by .net.
        /// </summary>
        public PublicPrivateKeyPair CreatePublicPrivateKeyPair()
        {
            return rsaService.CreatePublicPrivateKeyPair();
        }

        /// <summary>
        /// Returns a <see cref="PublicPrivateKeyPair"/> from the <see cref="X509Certificate2.PrivateKey"/> from the given <see cref="X509Certificate2"/>.
        /// </summary>
        public PublicPrivateKeyPair GetPublicPrivateKeyPair(X509Certificate2 certificate)
        {
            return rsaService.GetPublicPrivateKeyPair(certificate.PrivateKey);
        }

        /// <summary>
        /// Returns the <see cref="PublicKey"/> instance from the <see cref="X509Certificate2.PublicKey"/> of the given <see cref="X509Certificate2"/>.
        /// </summary>
        public PublicKey GetPublicKey(X509Certificate2 certificate)
        {
            return rsaService.GetPublicKey(certificate.PublicKey.Key);
        }

        /// <summary>
        /// Converts xml (produced by <see cref="PublicPrivateKeyPair.ToXmlString()"/>) to a <see cref="PublicKey"/>.
        /// </summary>
        public PublicKey DeserializePublicKey(string serializedPublicKey)
        {
            return rsaService.DeserializePublicKey(serializedPublicKey);
        }

        /// <summary>
        /// Creates an internal representation of the session key.
        /// </summary>
        /// <returns></returns>
        public SessionKey CreateSessionKey()
        {
            var nonce = GenerateRandomNumber(NonceSize);
            return new SessionKeyImpl(GenerateRandomNumber(SessionKeySize), nonce);
        }

        /// <summary>
        /// Produces a base64 string out of the session key, which can be transferred over a serialization channel.
        /// </summary>
        public string SerializeSessionKey(SessionKey sessionKey, PublicKey publicKey)
        {
            var impl = (SessionKeyImpl)sessionKey;
            return Serialize(rsaService.Encrypt(impl.Key, publicKey), impl.Nonce);
        }

        /// <summary>
        /// Inverse of <see cref="SerializeSessionKey"/>
        /// </summary>
        /// <param name="serializedSessionKey">serialized session key</param>
        /// <param name="key">public - private key pair to decrypt with</param>
        /// <returns>Session key</returns>
        public SessionKey DeserializeSessionKey(string serializedSessionKey, PublicPrivateKeyPair key)
        {
            var splits = serializedSessionKey.Split(":".ToCharArray());
            var sessionKeyandNonceBlob = Convert.FromBase64String(splits[0]);
            var nonceAsByteArray = Convert.FromBase64String(splits[1]);
            return new SessionKeyImpl(rsaService.Decrypt(sessionKeyandNonceBlob, key), nonceAsByteArray);
        }

        /// <summary>
        /// Encrypts the given raw data with the key from the given session key.
        /// </summary>
        public byte[] Encrypt(byte[] dataToEncrypt, SessionKey sessionKey)
        {
            var impl = (SessionKeyImpl)sessionKey;
            // Each message gets a fresh IV, sent in front of it; a fixed one would encrypt equal messages alike.
            var iv = GenerateRandomNumber(NonceSize);
            return iv.Concat(aesService.Encrypt(dataToEncrypt, impl.Key, iv)).ToArray();
        }

        public byte[] Encrypt(byte[] dataToEncrypt, PublicKey publicKey)
        {
            return rsaService.Encrypt(dataToEncrypt, publicKey);
        }

        /// <summary>
        /// Inverse of encrypt.
        /// </summary>
        public byte[] Decrypt(byte[] dataToDecrypt, SessionKey sessionKey)
        {
            var impl = (SessionKeyImpl)sessionKey;
            return aesService.Decrypt(dataToDecrypt.Skip(NonceSize).ToArray(), impl.Key, dataToDecrypt.Take(NonceSize).ToArray());
        }

        /// <summary>
        /// Creates a self-signed certificate used for our ssl sessions.
        /// </summary>
        public X509Certificate2 CreateSelfSignCertificate()
        {
            return certificateService.CreateSelfSignCertificate();
        }

        /// <summary>
        /// Returns the public certificate of the given certificate.
        /// </summary>
        public X509Certificate2 GetPublicCertificate(X509Certificate2 certificate)
        {
            return certificateService.GetPublicCertificate(certificate);
        }

        /// <summary>
        /// Returns the self-signed remoting certificate.
        /// </summary>
        /// <returns></returns>
        public X509Certificate2 GetRemotingSelfSignCertificate()
        {
            return certificateService.GetRemotingSelfSignCertificate();
        }

        #region Session key internal representation. Not visible to the public.

        private class SessionKeyImpl : SessionKey
        {
            public SessionKeyImpl(byte[] sessionKey, byte[] nonce)
            {
                Key = sessionKey;
                Nonce = nonce;
            }

            public byte[] Key { get; private set; }

            public byte[] Nonce { get; private set; }
        }

        #endregion

        #region Private members

        private static string Serialize(byte[] encryptedSessionKey, byte[] nonce) => 
            $"{Convert.ToBase64String(encryptedSessionKey)}:{Convert.ToBase64String(nonce)}";

        private byte[] GenerateRandomNumber(int size) => aesService.GenerateRandomNumber(size);

        #endregion

    }
}
