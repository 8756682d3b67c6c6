/*
 * Immutable holder of three lists of certificate id strings. The constructor keeps the given lists
 * without copying them, and Convert maps the holder to and from the wire type.
 */
namespace IxtaLin.HttpConfiguration
{
	using System.Collections.Generic;
	using System.ServiceModel;

	public class CertificateSet
	{
		public CertificateSet(
			IReadOnlyList<string> certificates,
			IReadOnlyList<string> caCertificates,
			IReadOnlyList<string> trustedCertificates)
		{
			this.Certificates = certificates;
			this.CaCertificates = caCertificates;
			this.TrustedCertificates = trustedCertificates;
		}

		public IReadOnlyList<string> Certificates { get; }

		public IReadOnlyList<string> CaCertificates { get; }

		public IReadOnlyList<string> TrustedCertificates { get; }
	}
}
