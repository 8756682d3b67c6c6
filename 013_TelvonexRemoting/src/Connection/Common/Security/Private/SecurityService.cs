using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Remoting.Connection.Common.Security.Private
{
    /// <summary>
    /// Encapsulates security services.
    /// </summary>
    internal class SecurityService : ISecurityService
    {
        /// <summary>
        /// The requested session key size.
        /// </summary>
        private const int SessionKeySize = 32;
        private const int NonceSize = 16;

        /// <summary>
        /// The RSA service
        /// </summary>
        private readonly IRsaService rsaService;

        /// <summary>
        /// The AES service
        /// </summary>
        private readonly IAesEncryptionService aesService;

        /// <summary>
        /// The certificate service
        /// </summary>
        private readonly ICertificateService certificateService;

        /// <summary>
        /// Initializes a new instance of <see cref="SecurityService"/> class.
        /// </summary>
        /// <param name="rsaService"></param>
        /// <param name="aesService"></param>
        /// <param name="certificateService"></param>
        public SecurityService(IRsaService rsaService, IAesEncryptionService aesService, ICertificateService certificateService)
        {
            this.rsaService = rsaService;
            this.aesService = aesService;
            this.certificateService = certificateService;
        }

        /// <summary>
        /// Serializes the specified <paramref name="certificate"/>.
        /// </summary>
        /// <param name="certificate"></param>
        /// <returns></returns>
        public string SerializePublicCertificate(X509Certificate2 certificate)
        {
            return Convert.ToBase64String(certificate.Export(X509ContentType.Cert));
        }

        /// <summary>
        /// Deserializes the <paramref name="serializedCertificate"/> into a <see cref="X509Certificate2"/>.
        /// </summary>
        /// <param name="serializedCertificate"></param>
        /// <returns></returns>
        public X509Certificate2 DeserializePublicCertificate(string serializedCertificate)
        {
            var certificateData = Convert.FromBase64String(serializedCertificate);
            var certificate = new X509Certificate2(certificateData);

            return certificate;
        }

        /// <summary>
        /// Creates a new asymmetric <see cref="PublicPrivateKeyPair"/>.
        /// </summary>
        /// <returns></returns>
        public PublicPrivateKeyPair CreatePublicPrivateKeyPair()
        {
            return rsaService.CreatePublicPrivateKeyPair();
        }

        /// <summary>
        /// Gets the public/private key pair from the specified <paramref name="certificate"/>.
        /// </summary>
        /// <param name="certificate"></param>
        /// <returns></returns>
        public PublicPrivateKeyPair GetPublicPrivateKeyPair(X509Certificate2 certificate)
        {
            return rsaService.GetPublicPrivateKeyPair(certificate.PrivateKey);
        }

        /// <summary>
        /// Gets the public key from the specified <paramref name="certificate"/>.
        /// </summary>
        /// <param name="certificate"></param>
        /// <returns></returns>
        public PublicKey GetPublicKey(X509Certificate2 certificate)
        {
            return rsaService.GetPublicKey(certificate.PublicKey.Key);
        }

        /// <summary>
        /// Deserializes the specified <paramref name="serializedPublicKey"/> into a <see cref="PublicKey"/> object.
        /// </summary>
        /// <param name="serializedPublicKey"></param>
        /// <returns></returns>
        public PublicKey DeserializePublicKey(string serializedPublicKey)
        {
            return rsaService.DeserializePublicKey(serializedPublicKey);
        }

        /// <summary>
        /// Creates a new <see cref="SessionKey"/>.
        /// </summary>
        /// <returns></returns>
        public SessionKey CreateSessionKey()
        {
            var nonce = this.GenerateRandomNumber(NonceSize);
            return new SessionKeyImpl(GenerateRandomNumber(SessionKeySize), nonce);
        }

        /// <summary>
        /// Serializes the specified <paramref name="sessionKey"/>.
        /// </summary>
        /// <param name="sessionKey"></param>
        /// <param name="publicKey"></param>
        /// <returns></returns>
        public string SerializeSessionKey(SessionKey sessionKey, PublicKey publicKey)
        {
            var sessionKeyImpl = (SessionKeyImpl)sessionKey;

            return Serialize(rsaService.Encrypt(sessionKeyImpl.Key, publicKey), sessionKeyImpl.Nonce);
        }

        /// <summary>
        /// Deserializes the specified <paramref name="serializedSessionKey"/> into a <see cref="SessionKey"/>.
        /// </summary>
        /// <param name="serializedSessionKey"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public SessionKey DeserializeSessionKey(string serializedSessionKey, PublicPrivateKeyPair key)
        {
            var encryptedSessionKeyAndNonce = serializedSessionKey.Split(":".ToCharArray());
            var sessionKey = Convert.FromBase64String(encryptedSessionKeyAndNonce[0]);
            var nonce = Convert.FromBase64String(encryptedSessionKeyAndNonce[1]);
            return new SessionKeyImpl(rsaService.Decrypt(sessionKey, key), nonce);
        }
        
        public byte[] Encrypt(byte[] dataToEncrypt, SessionKey sessionKey)
        {
            var key = (SessionKeyImpl)sessionKey;
            // Each message gets a fresh IV, sent in front of it; a fixed one would encrypt equal messages alike.
            var iv = GenerateRandomNumber(NonceSize);
            return iv.Concat(aesService.Encrypt(dataToEncrypt, key.Key, iv)).ToArray();
        }

        public byte[] Encrypt(byte[] dataToEncrypt, PublicKey publicKey)
        {
            return rsaService.Encrypt(dataToEncrypt, publicKey);
        }

        public byte[] Decrypt(byte[] dataToDecrypt, SessionKey sessionKey)
        {
            var key = (SessionKeyImpl)sessionKey;
            return aesService.Decrypt(dataToDecrypt.Skip(NonceSize).ToArray(), key.Key, dataToDecrypt.Take(NonceSize).ToArray());
        }

        /// <summary>
        /// Creates a self signed X.509 certificate.
        /// </summary>
        /// <returns></returns>
        public X509Certificate2 CreateSelfSignCertificate()
        {
            return certificateService.CreateSelfSignCertificate();
        }

        /// <summary>
        /// Gets the public portion of the specified <paramref name="certificate"/>.
        /// </summary>
        /// <param name="certificate"></param>
        /// <returns></returns>
        public X509Certificate2 GetPublicCertificate(X509Certificate2 certificate)
        {
            return certificateService.GetPublicCertificate(certificate);
        }

        public X509Certificate2 GetRemotingSelfSignCertificate()
        {
            return certificateService.GetRemotingSelfSignCertificate();
        }

        public X509Certificate2 GetRemotingSelfSignClientCertificate()
        {
            return certificateService.GetRemotingSelfSignClientCertificate();
        }

        public X509Certificate2 GetStoredAdminRemotingSelfSignCertificate()
        {
            return certificateService.GetStoredAdminRemotingSelfSignCertificate();
        }

        /// <summary>
        /// Returns the serializes string for the <paramref name="encryptedSessionKey"/> and <paramref name="nonce"/>.
        /// </summary>
        /// <param name="encryptedSessionKey"></param>
        /// <param name="nonce"></param>
        /// <returns></returns>
        private static string Serialize(byte[] encryptedSessionKey, byte[] nonce)
        {
            return Convert.ToBase64String(encryptedSessionKey) + ":" + Convert.ToBase64String(nonce);
        }

        /// <summary>
        /// Generates the specified number of cryptographically strong bytes.
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        private byte[] GenerateRandomNumber(int size)
        {
            return aesService.GenerateRandomNumber(size);
        }

        /// <summary>
        /// Encapsulates a session key.
        /// </summary>
        private class SessionKeyImpl : SessionKey
        {
            /// <summary>
            /// Initializes a new instance of <see cref="SessionKeyImpl"/> class using the
            /// specified <see cref="sessionKey"/>.
            /// </summary>
            /// <param name="sessionKey"></param>
            /// <param name="nonce"></param>
            public SessionKeyImpl(byte[] sessionKey, byte[] nonce)
            {
                Key = sessionKey;
                Nonce = nonce;
            }

            /// <summary>
            /// Gets the raw buffer for this object.
            /// </summary>
            public byte[] Key { get; private set; }

            /// <summary>
            /// Gets the nonce.
            /// </summary>
            public byte[] Nonce { get; private set; }
        }
    }
}
