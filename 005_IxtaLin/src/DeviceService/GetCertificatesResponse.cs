/*
 * Wraps the certificate list returned by a get-certificates call; the list is kept as passed, not
 * copied.
 */
namespace IxtaLin.DeviceService
{
    using System.Collections.Generic;

    public class GetCertificatesResponse
    {
        public GetCertificatesResponse(IList<Certificate> certificates)
        {
            this.Certificates = certificates;
        }

        public IList<Certificate> Certificates { get; private set; }
    }
}
