/*
 * Wraps the per-certificate status list returned by a status query, keeping the caller's list
 * instance rather than a copy.
 */
namespace IxtaLin.DeviceService
{
    using System.Collections.Generic;

    public class GetCertificatesStatusResponse
    {
        public GetCertificatesStatusResponse(IList<CertificateStatus> certificateStatuses)
        {
            this.CertificateStatuses = certificateStatuses;
        }

        public IList<CertificateStatus> CertificateStatuses { get; private set; }
    }
}
