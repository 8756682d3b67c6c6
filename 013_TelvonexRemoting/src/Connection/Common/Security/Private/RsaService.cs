using System;
using System.Security.Cryptography;

namespace Telvonex.Remoting.Connection.Common.Security.Private
{
    /// <summary>
    /// Encapsulates a private/public RSA key pair.
    /// </summary>
    internal class RsaService : IRsaService
    {
        // Increase to a bigger number, when security requirements are higher
        private const int RsaKeySize = 2048;

        /// <summary>
        /// Creates a new RSA asymmetric key pair.
        /// </summary>
        /// <returns></returns>
        public PublicPrivateKeyPair CreatePublicPrivateKeyPair()
        {
            return CreateKeyPair();
        }

        /// <summary>
        /// Returns the specified <paramref name="asymmetricAlgorithm"/> private/public key pair.
        /// </summary>
        /// <returns></returns>
        public PublicPrivateKeyPair GetPublicPrivateKeyPair(AsymmetricAlgorithm asymmetricAlgorithm)
        {
            // Throws InvalidCastException unless the algorithm is an RSACryptoServiceProvider.
            return GetKeyPair((RSACryptoServiceProvider)asymmetricAlgorithm);
        }

        /// <summary>
        /// Returns the public key from the specified <paramref name="asymmetricAlgorithm"/>.
        /// </summary>
        /// <returns></returns>
        public PublicKey GetPublicKey(AsymmetricAlgorithm asymmetricAlgorithm)
        {
            return GetPublic((RSACryptoServiceProvider)asymmetricAlgorithm);
        }

        /// <summary>
        /// Deserializes the specified <paramref name="serializedPublicKey"/> into an <see cref="PublicKey"/> object.
        /// </summary>
        /// <param name="serializedPublicKey"></param>
        /// <returns></returns>
        public PublicKey DeserializePublicKey(string serializedPublicKey)
        {
            // The string is stored as given; malformed XML is not detected here.
            return new PublicKeyImpl(serializedPublicKey);
        }

        /// <summary>
        /// Encrypts the specified <see cref="dataToEncrypt"/> using <paramref name="publicKey"/>.
        /// </summary>
        /// <param name="dataToEncrypt"></param>
        /// <param name="publicKey"></param>
        /// <returns></returns>
        public byte[] Encrypt(byte[] dataToEncrypt, PublicKey publicKey)
        {
            // Always throws, so SecurityService.SerializeSessionKey and its public-key Encrypt
            // throw too.
            throw new NotSupportedException("ECDSA does not support encryption");
        }

        /// <summary>
        /// Decrypts the specified <see cref="dataToDecrypt"/> using <paramref name="privateKey"/>.
        /// </summary>
        /// <param name="dataToDecrypt"></param>
        /// <param name="privateKey"></param>
        /// <returns></returns>
        public byte[] Decrypt(byte[] dataToDecrypt, PublicPrivateKeyPair privateKey)
        {
            // Always throws, so SecurityService.DeserializeSessionKey throws too.
            throw new NotSupportedException("ECDSA does not support encryption");
        }

        /// <summary>
        /// Creates a new RSA key pair.
        /// </summary>
        /// <returns></returns>
        private static PublicPrivateKeyPair CreateKeyPair()
        {
            // A new 2048-bit key is made per call. PersistKeyInCsp set to false keeps it out of
            // any key container after disposal, so the XML strings are its only copy.
            using (var rsaService = new RSACryptoServiceProvider(RsaKeySize))
            {
                rsaService.PersistKeyInCsp = false;
                var publicKeyXml = rsaService.ToXmlString(false);
                // With true, the XML includes the private parameters as well as the public ones.
                var privateKeyXml = rsaService.ToXmlString(true);

                return new PublicPrivateKeyPaiImpl(publicKeyXml, privateKeyXml);
            }
        }

        /// <summary>
        /// Creates an object that can return the public and private key.
        /// </summary>
        /// <param name="rsa"></param>
        /// <returns></returns>
        private static PublicPrivateKeyPair GetKeyPair(RSACryptoServiceProvider rsa)
        {
            var publicKeyXml = rsa.ToXmlString(false);
            // Throws CryptographicException when the key has no private part.
            var privateKeyXml = rsa.ToXmlString(true);

            return new PublicPrivateKeyPaiImpl(publicKeyXml, privateKeyXml);
        }

        /// <summary>
        /// Creates an object that can return the public key.
        /// </summary>
        /// <param name="rsa"></param>
        /// <returns></returns>
        private static PublicKey GetPublic(RSACryptoServiceProvider rsa)
        {
            return new PublicKeyImpl(rsa.ToXmlString(false));
        }

        /// <summary>
        /// Encapsulates the public asymmetric key.
        /// </summary>
        private class PublicKeyImpl : PublicKey
        {
            /// <summary>
            /// The public key xml.
            /// </summary>
            private readonly string publicKeyXml;

            /// <summary>
            /// Initializes a new instance of <see cref="PublicKeyImpl"/> class.
            /// </summary>
            /// <param name="publicKeyXml"></param>
            public PublicKeyImpl(string publicKeyXml)
            {
                this.publicKeyXml = publicKeyXml;
            }

            public override string ToXmlString()
            {
                return publicKeyXml;
            }
        }

        /// <summary>
        /// Encapsulates the private/public asymmetric key pair.
        /// </summary>
        private class PublicPrivateKeyPaiImpl : PublicPrivateKeyPair
        {
            /// <summary>
            /// The private key xml.
            /// </summary>
            private readonly string privateKeyXml;

            /// <summary>
            /// The public <see cref="PublicKey"/>.
            /// </summary>
            private readonly PublicKey publicKey;

            /// <summary>
            /// Initializes a new instance of <see cref="PublicPrivateKeyPaiImpl"/> class
            /// with the specified <paramref name="publicKeyXml"/> and <paramref name="privateKeyXml"/>.
            /// </summary>
            /// <param name="publicKeyXml"></param>
            /// <param name="privateKeyXml"></param>
            public PublicPrivateKeyPaiImpl(string publicKeyXml, string privateKeyXml)
            {
                // Only the private XML is kept. It also contains the public parameters, which the
                // PublicKey object holds separately.
                this.privateKeyXml = privateKeyXml;
                publicKey = new PublicKeyImpl(publicKeyXml);
            }

            /// <summary>
            /// Returns the public key for this object.
            /// </summary>
            public override PublicKey PublicKey => publicKey;

            /// <summary>
            /// Gets the XML formatted representation of this object.
            /// </summary>
            /// <returns></returns>
            public override string ToXmlString()
            {
                // The returned XML contains the private key parameters.
                return privateKeyXml;
            }
        }
    }
}
