/*
 * Reads and writes named certificate sets on a device through a shared web service caller. Each
 * method builds one call on CertificatesPort inside a lambda and hands it to the caller with the
 * device and the cancellation token. Convert translates between the public CertificateSet and the
 * port's message types in both directions.
 */
using IxtaLin.Common.WebServices;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Certificates.Private
{
    internal class CertificateClient : ICertificateClient
    {
        private readonly IBranenorWebServiceCaller<CertificatesPort> branenorWebServiceCaller;

        public CertificateClient(IBranenorWebServiceCaller<CertificatesPort> branenorWebServiceCaller)
        {
            this.branenorWebServiceCaller = branenorWebServiceCaller;
        }

        /// <summary>
        /// The set is converted to the port's type inside the lambda, and the reply of the call is
        /// discarded.
        /// </summary>
        public async Task SetCertSetAsync(BranenorDevice device, string certSetName, IxtaLin.Certificates.CertificateSet certSet, CancellationToken ct)
        {
            await branenorWebServiceCaller.CallAsync(
                m => m.SetCertSet(certSetName, Convert.ToCertificateSet(certSet)),
                device,
                ct);
        }

        public async Task<IReadOnlyList<string>> ListCertSetsAsync(BranenorDevice device, CancellationToken ct)
        {
            // The port's reply reaches Convert only after the awaited call completes, and an empty
            // request object is sent.
            return Convert.ToCertSetsResponse(
                await branenorWebServiceCaller.CallAsync(
                    m => m.ListCertSets(new ListCertSetsRequest()),
                    device,
                    ct));
        }

        public async Task<IxtaLin.Certificates.CertificateSet> GetCertSetAsync(BranenorDevice device, string certificateSetName, CancellationToken ct)
        {
            return Convert.ToCertificateSet(
                await branenorWebServiceCaller.CallAsync(
                    m => m.GetCertSet(certificateSetName),
                    device,
                    ct));
        }
    }
}
