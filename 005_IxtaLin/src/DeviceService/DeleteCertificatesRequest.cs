/*
 * Lists the certificate identifiers to delete; the given array itself is exposed as the list,
 * without copying.
 */
namespace IxtaLin.DeviceService
{
    using System.Collections.Generic;

    public class DeleteCertificatesRequest
    {
        public DeleteCertificatesRequest(string[] certificateIds)
        {
            this.CertificateIds = certificateIds;
        }

        public IList<string> CertificateIds { get; private set; }
    }
}
