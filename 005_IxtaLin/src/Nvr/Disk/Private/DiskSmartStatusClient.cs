/*
 * Fetches the disk's SMART health and temperature by calling the SMART status CGI with no
 * parameters and letting DiskSmartStatusResponseParser turn the reply into a DiskSmartStatus.
 */
using Telvonex.Core.Contracts;
using IxtaLin.Cgi;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Nvr.Disk.Private
{
    internal class DiskSmartStatusClient : IDiskSmartStatusClient
    {
        private readonly ICgiClient cgiClient;

        public DiskSmartStatusClient(ICgiClient cgiClient)
        {
            this.cgiClient = cgiClient;
        }
        public async Task<DiskSmartStatus> GetDiskSmartStatusAsync(BranenorDevice device, CancellationToken ct)
        {
            // A null device is rejected before a request is made.
            Parameter.RequiresNotNull(device);
            var response = await this.cgiClient.GetStringAsync(device, DiskSmartStatusConstants.GetDiskSmartStatusCgiString, new NameValueCollection(), ct);
            return DiskSmartStatusResponseParser.ParseGetDiskSmartStatusResponse(response);
        }
    }
}
