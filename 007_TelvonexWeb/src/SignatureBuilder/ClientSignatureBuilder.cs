/*
 * Produces a client signature by signing the UTF-8 bytes of the serial number followed by the PEM
 * public key from IPublicKeyConverter with the certificate's RSA private key, and returns the
 * result as base64.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Telvonex.Core.Contracts;
using Telvonex.Web.Cryptography;

namespace Telvonex.Web.SignatureBuilder
{
    internal class ClientSignatureBuilder : IClientSignatureBuilder
    {
        private readonly IPublicKeyConverter keyConverter;

        public ClientSignatureBuilder(IPublicKeyConverter keyConverter)
        {
            this.keyConverter = keyConverter;
        }

        public string BuildSignature(string serialNumber, X509Certificate2 clientCertificate)
        {
            Parameter.RequiresNotNull(clientCertificate);

            var publicKey = keyConverter.GetKeyInPemFormat(clientCertificate);

            using (RSA rsaPrivateKey = clientCertificate.GetRSAPrivateKey())
            {
                if (rsaPrivateKey == null)
                {
                    throw new InvalidOperationException("Certificate does not contain an RSA private key.");
                }

                // This uses SHA-512 with PKCS#1 v1.5 padding. The signature is as long as the key,
                // so a 2048-bit key gives 256 bytes, which is 344 base64 characters.
                return Convert.ToBase64String(rsaPrivateKey.SignData(Encoding.UTF8.GetBytes(serialNumber + publicKey), HashAlgorithmName.SHA512, RSASignaturePadding.Pkcs1));
            }
        }
    }
}
