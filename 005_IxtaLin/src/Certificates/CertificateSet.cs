/*
 * Holds the three read-only lists of certificate strings that make up one certificate set. The
 * constructor stores the given lists as they are, without checking for null and without copying
 * them.
 */
using System.Collections.Generic;

namespace IxtaLin.Certificates
{
    public class CertificateSet
    {
        public CertificateSet(IReadOnlyList<string> certificates, IReadOnlyList<string> caCertificates, IReadOnlyList<string> trustedCertificates)
        {
            Certificates = certificates;

            CaCertificates = caCertificates;
            
            TrustedCertificates = trustedCertificates;
        }

        public IReadOnlyList<string> Certificates { get; }

        public IReadOnlyList<string> CaCertificates { get; }

        public IReadOnlyList<string> TrustedCertificates { get; }
    }
}
