/*
 * Holds a web server's TLS-related settings: the certificate, CA and trusted certificate lists,
 * the ciphers, a TLS flag and one connection policy for each of the admin, operator and viewer
 * roles. The properties are set only by the constructors, so a changed setting needs a new
 * instance.
 */
using System.Collections.Generic;
using IxtaLin.HttpConfiguration;

namespace IxtaLin.DeviceService.Private
{
    internal class WebServerConfiguration
    {
        /// <summary>
        /// Copies every setting from an existing configuration but applies the single given policy
        /// to all three roles; the lists are shared with the source instance rather than
        /// duplicated.
        /// </summary>
        public WebServerConfiguration(WebServerConfiguration configuration, ConnectionPolicy policy)
            : this(configuration.Certificates, configuration.CaCertificates, configuration.TrustedCertificates, configuration.Ciphers,
                configuration.Tls, policy, policy, policy)
        {
        }

        /// <summary>
        /// Parameter order is admin, operator, viewer, which differs from the property order below,
        /// and rootCertificates is stored as CaCertificates; the values are kept as passed, with no
        /// null checks.
        /// </summary>
        public WebServerConfiguration(IEnumerable<string> certificates, IEnumerable<string> rootCertificates,
            IEnumerable<string> trustedCertificates, IEnumerable<string> ciphers, bool tls,
            ConnectionPolicy connectionPolicyAdmin, ConnectionPolicy connectionPolicyOperator,
            ConnectionPolicy connectionPolicyViewer)
        {
            Certificates = certificates;
            CaCertificates = rootCertificates;
            TrustedCertificates = trustedCertificates;
            Ciphers = ciphers;
            Tls = tls;
            ConnectionPolicyOperator = connectionPolicyOperator;
            ConnectionPolicyViewer = connectionPolicyViewer;
            ConnectionPolicyAdmin = connectionPolicyAdmin;
        }

        public IEnumerable<string> Certificates { get; private set; }
        public IEnumerable<string> CaCertificates { get; private set; }
        public IEnumerable<string> TrustedCertificates { get; private set; }
        public IEnumerable<string> Ciphers { get; private set; }
        public bool Tls { get; private set; }
        public ConnectionPolicy ConnectionPolicyAdmin { get; private set; }
        public ConnectionPolicy ConnectionPolicyViewer { get; private set; }
        public ConnectionPolicy ConnectionPolicyOperator { get; private set; }
    }
}
