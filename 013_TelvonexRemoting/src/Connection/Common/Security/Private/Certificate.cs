/*
 * Builds a self-signed RSA certificate for a given subject and validity window and returns it as
 * password-protected PFX bytes that hold the private key.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Remoting.Connection.Common.Security.Private
{
    /// <summary>
    /// Makes the self-signed remoting certificates: RSA 2048, SHA-256, the machine's addresses as
    /// subject alternative names, server or client authentication.
    /// </summary>
    internal static class Certificate
    {
        public static byte[] CreateSelfSignCertificatePfx(bool server, string x500Name, DateTime startDateUtc, DateTime endDateUtc, string password, IList<IPAddress> ipAddresses)
        {
            using var rsa = RSA.Create(2048);
            var request = new CertificateRequest(new X500DistinguishedName(x500Name), rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            // Key usage and extended key usage are added as non-critical extensions; the server
            // flag picks which of the two usage OIDs is written.
            request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment | X509KeyUsageFlags.DataEncipherment, false));
            var usage = server ? "1.3.6.1.5.5.7.3.1" : "1.3.6.1.5.5.7.3.2";
            request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid(usage) }, false));

            var names = new SubjectAlternativeNameBuilder();
            // The host name is always a DNS name, and each given address adds an IP entry, so an
            // empty list leaves the host name alone.
            names.AddDnsName(Dns.GetHostName());
            foreach (var ipAddress in ipAddresses)
            {
                names.AddIpAddress(ipAddress);
            }

            request.CertificateExtensions.Add(names.Build());

            // Key and certificate are disposed after export, so the PFX bytes are the only result.
            using var certificate = request.CreateSelfSigned(startDateUtc, endDateUtc);
            return certificate.Export(X509ContentType.Pfx, password);
        }
    }
}
