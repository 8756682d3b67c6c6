using System.Security.Cryptography;

namespace Telvonex.Remoting.Connection.Common.Security.Private
{
    /// <summary>
    /// RSA Service implementation for encryption.
    /// </summary>
    internal class RsaService : IRsaService
    {
        private const int RsaKeySize = 2048;

        /// <summary>
        /// Creates a public key - private key pair that are managed by .net.
        /// </summary>
        public PublicPrivateKeyPair CreatePublicPrivateKeyPair()
        {
            return CreateKeyPair();
        }

        /// <summary>
        /// Creates a public key - private key pair that are managed by .net from the given <see cref="AsymmetricAlgorithm"/>.
        /// </summary>
        public PublicPrivateKeyPair GetPublicPrivateKeyPair(AsymmetricAlgorithm asymmetricAlgorithm)
        {
            return GetKeyPair(asymmetricAlgorithm);
        }

        /// <summary>
        /// Returns public key from the given <see cref="AsymmetricAlgorithm"/>.
        /// </summary>
        public PublicKey GetPublicKey(AsymmetricAlgorithm asymmetricAlgorithm)
        {
            return GetPublic(asymmetricAlgorithm);
        }

        /// <summary>
        /// De-serializes xml-formatted public key into <see cref="PublicKey"/>.
        /// </summary>
        public PublicKey DeserializePublicKey(string serializedPublicKey)
        {
            return new PublicKeyImpl(serializedPublicKey);
        }

        /// <summary>
        /// Encrypts the given raw data with the given public aka. remote party's.
        /// </summary>
        public byte[] Encrypt(byte[] dataToEncrypt, PublicKey publicKey)
        {
            using (var rsa = new RSACryptoServiceProvider(RsaKeySize))
            {
                rsa.PersistKeyInCsp = false;
                rsa.FromXmlString(publicKey.ToXmlString());
                return rsa.Encrypt(dataToEncrypt, true);
            }
        }

        /// <summary>
        /// Decrypts the given encrypted data with the local party's key pair.
        /// </summary>
        public byte[] Decrypt(byte[] dataToDecrypt, PublicPrivateKeyPair privateKey)
        {
            using (var rsa = new RSACryptoServiceProvider(RsaKeySize))
            {
                rsa.PersistKeyInCsp = false;
                rsa.FromXmlString(privateKey.ToXmlString());
                return rsa.Decrypt(dataToDecrypt, true);
            }
        }

        private static PublicPrivateKeyPair CreateKeyPair()
        {
            using (var rsa = new RSACryptoServiceProvider(RsaKeySize))
            {
                rsa.PersistKeyInCsp = false; // We don't need local persistence of keys.

                var xmlPublic = rsa.ToXmlString(false);
                var xmlPrivate = rsa.ToXmlString(true);

                return new PublicPrivateKeyPaiImpl(xmlPublic, xmlPrivate);
            }
        }

        private static PublicPrivateKeyPair GetKeyPair(AsymmetricAlgorithm asymmetricAlgorithm)
        {
            var xmlPublic = asymmetricAlgorithm.ToXmlString(false);
            var xmlPrivate = asymmetricAlgorithm.ToXmlString(true);

            return new PublicPrivateKeyPaiImpl(xmlPublic, xmlPrivate);
        }

        private static PublicKey GetPublic(AsymmetricAlgorithm asymmetricAlgorithm)
        {
            return new PublicKeyImpl(asymmetricAlgorithm.ToXmlString(false));
        }

        #region Internal representation of the key-pair. Not visible to the public.

        private class PublicKeyImpl : PublicKey
        {
            private readonly string publicKeyXml;

            public PublicKeyImpl(string publicKeyXml)
            {
                this.publicKeyXml = publicKeyXml;
            }

            public override string ToXmlString() => publicKeyXml;
        }

        private class PublicPrivateKeyPaiImpl : PublicPrivateKeyPair
        {
            private readonly string privateKeyXml;
            private readonly PublicKey publicKey;

            public PublicPrivateKeyPaiImpl(string publicKeyXml, string privateKeyXml)
            {
                this.privateKeyXml = privateKeyXml;
                publicKey = new PublicKeyImpl(publicKeyXml);
            }

            public override PublicKey PublicKey => publicKey;

            public override string ToXmlString() => privateKeyXml;
        }

        #endregion
    }
}
