/*
 * Carries the status flags to apply per certificate; the list property keeps the singular name
 * CertificateStatus and holds the caller's instance.
 */
namespace IxtaLin.DeviceService
{
    using System.Collections.Generic;

    public class SetCertificatesStatusRequest
    {
        public SetCertificatesStatusRequest(IList<CertificateStatus> certificateStatus)
        {
            this.CertificateStatus = certificateStatus;
        }

        public IList<CertificateStatus> CertificateStatus { get; private set; }
    }
}
